using System;
using System.Collections.Generic;

public class GameEvent
{
}

public class Events
{
	private static Events instance;

	public static Events Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new Events();
			}
			return instance;
		}
	}

	public delegate void EventDelegate<T>(T e) where T : GameEvent;
	private delegate void EventDelegate(GameEvent e);

	private Dictionary<Type, EventDelegate> delegates = new Dictionary<Type, EventDelegate>();
	// the caller's handler -> the wrapper registered for it, so it can be removed again
	private Dictionary<Delegate, EventDelegate> delegateLookup = new Dictionary<Delegate, EventDelegate>();

	public void AddListener<T>(EventDelegate<T> del) where T : GameEvent
	{
		if (delegateLookup.ContainsKey(del))
		{
			return;
		}

		EventDelegate internalDelegate = (e) => del((T)e);
		delegateLookup[del] = internalDelegate;

		EventDelegate tempDel;
		if (delegates.TryGetValue(typeof(T), out tempDel))
		{
			delegates[typeof(T)] = tempDel + internalDelegate;
		}
		else
		{
			delegates[typeof(T)] = internalDelegate;
		}
	}

	public void RemoveListener<T>(EventDelegate<T> del) where T : GameEvent
	{
		EventDelegate internalDelegate;
		if (!delegateLookup.TryGetValue(del, out internalDelegate))
		{
			return;
		}

		EventDelegate tempDel;
		if (delegates.TryGetValue(typeof(T), out tempDel))
		{
			tempDel -= internalDelegate;
			if (tempDel == null)
			{
				delegates.Remove(typeof(T));
			}
			else
			{
				delegates[typeof(T)] = tempDel;
			}
		}
		delegateLookup.Remove(del);
	}

	public void Send(GameEvent e)
	{
		EventDelegate del;
		if (delegates.TryGetValue(e.GetType(), out del))
		{
			del.Invoke(e);
		}
	}
}

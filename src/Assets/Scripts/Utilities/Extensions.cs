using UnityEngine;

public static class Extensions
{
	public static void SubscribeToEvent<T>(this Component owner, Events.EventDelegate<T> handler) where T : GameEvent
	{
		Events.Instance.AddListener<T>(handler);
	}

	public static void UnsubscribeFromEvent<T>(this Component owner, Events.EventDelegate<T> handler) where T : GameEvent
	{
		Events.Instance.RemoveListener<T>(handler);
	}

	public static T GetRequiredComponent<T>(this Component owner) where T : Component
	{
		T component = owner.GetComponent<T>();
		if (component == null)
		{
			Debug.LogError(owner.gameObject.name + " requires a " + typeof(T).Name + " component");
		}
		return component;
	}

	public static T AddChild<T>(this Component parent) where T : Component
	{
		return parent.gameObject.AddChild<T>();
	}

	public static T AddChild<T>(this GameObject parent) where T : Component
	{
		GameObject child = new GameObject(typeof(T).Name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = Vector3.zero;
		child.transform.localRotation = Quaternion.identity;
		child.transform.localScale = Vector3.one;
		return child.AddComponent<T>();
	}
}

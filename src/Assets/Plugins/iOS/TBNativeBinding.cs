/*
 * Exposes native iOS functions to C# scripts. Each private extern is bound through
 * DllImport("__Internal"), which on iOS resolves to native code linked into the app itself. Each
 * public static method passes its arguments on unchanged and holds no state of its own.
 */
using System.Runtime.InteropServices;

public class TBNativeBinding
{
	/// <summary>
	/// Sent to native code as its underlying int: Yellow 0, Red 1, Blue 2, Green 3, Pink 4.
	/// Reordering or inserting members changes the number native code receives.
	/// </summary>
	public enum ButtonColor
	{
		Yellow,
		Red,
		Blue,
		Green,
		Pink
	}

	[DllImport("__Internal")]
	private static extern void _loadViews();

	public static void LoadViews()
	{
		_loadViews();
	}

	[DllImport("__Internal")]
	private static extern void _loadViewsWithHomeButtonColor(int color);
	
	public static void LoadViewsWithHomeButtonColor(ButtonColor color)
	{
		// The enum is cast rather than marshalled, so ButtonColor.Blue arrives as 2.
		_loadViewsWithHomeButtonColor((int)color);
	}

	[DllImport("__Internal")]
	private static extern void _unloadViews();

	public static void UnloadViews()
	{
		_unloadViews();
	}

	[DllImport("__Internal")]
	private static extern void _showTelvelixNews();

	public static void ShowTelvelixNews()
	{
		_showTelvelixNews();
	}

	[DllImport("__Internal")]
	private static extern void _showTelvelixNewsWithCallbackName(string callbackName);

	/// <summary>
	/// The given game object name is what native code receives as its callback name.
	/// </summary>
	public static void ShowTelvelixNewsWithCallback(string gameObjectName)
	{
		_showTelvelixNewsWithCallbackName(gameObjectName);
	}

	[DllImport("__Internal")]
	private static extern void _hideTelvelixNews();

	public static void HideTelvelixNews()
	{
		_hideTelvelixNews();
	}

	[DllImport("__Internal")]
	private static extern void _showForParents(string url);

	public static void ShowForParents(string url)
	{
		_showForParents(url);
	}

	[DllImport("__Internal")]
	private static extern void _logEvent(string eventName);

	public static void LogEvent(string eventName)
	{
		_logEvent(eventName);
	}

	[DllImport("__Internal")]
	private static extern void _logEventWithParameters(string eventName, string keyName, string keyValue);

	public static void LogEventWithParameters(string eventName, string keyName, string keyValue)
	{
		_logEventWithParameters(eventName, keyName, keyValue);
	}

	[DllImport("__Internal")]
	private static extern void _logEventWithTwoParameters(string eventName, string keyName1, string keyValue1, string keyName2, string keyValue2);
	
	public static void LogEventWithTwoParameters(string eventName, string keyName1, string keyValue1, string keyName2, string keyValue2)
	{
		_logEventWithTwoParameters(eventName, keyName1, keyValue1, keyName2, keyValue2);
	}

	[DllImport("__Internal")]
	private static extern void _canPresentRatingRequestToUser();

	public static void CanPresentRatingRequestToUser()
	{
		_canPresentRatingRequestToUser();
	}
}

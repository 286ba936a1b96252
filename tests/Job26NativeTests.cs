using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

public class Job26NativeTests
{
	[DllImport("libc")] static extern int dup(int fd);
	[DllImport("libc")] static extern int dup2(int fd, int fd2);
	[DllImport("libc")] static extern int close(int fd);

	[Fact]
	public void EachBindingCallReachesTheNativeLayerWithItsArguments()
	{
		string file = Path.GetTempFileName();
		int saved = dup(1);
		using (FileStream output = new FileStream(file, FileMode.Create))
		{
			dup2((int)output.SafeFileHandle.DangerousGetHandle(), 1);
			TBNativeBinding.LoadViews();
			TBNativeBinding.LoadViewsWithHomeButtonColor(TBNativeBinding.ButtonColor.Green);
			TBNativeBinding.UnloadViews();
			TBNativeBinding.ShowTelvelixNews();
			TBNativeBinding.ShowTelvelixNewsWithCallback("NewsReceiver");
			TBNativeBinding.HideTelvelixNews();
			TBNativeBinding.ShowForParents("https://example.org/parents");
			TBNativeBinding.LogEvent("opened");
			TBNativeBinding.LogEventWithParameters("visit", "room", "Park");
			TBNativeBinding.LogEventWithTwoParameters("drop", "item", "Bun", "on", "Table");
			TBNativeBinding.CanPresentRatingRequestToUser();
			dup2(saved, 1);
		}
		close(saved);

		Assert.Equal(new[] {
			"_loadViews()", "_loadViewsWithHomeButtonColor(3)", "_unloadViews()", "_showTelvelixNews()",
			"_showTelvelixNewsWithCallbackName(\"NewsReceiver\")", "_hideTelvelixNews()",
			"_showForParents(\"https://example.org/parents\")", "_logEvent(\"opened\")",
			"_logEventWithParameters(\"visit\", \"room\", \"Park\")",
			"_logEventWithTwoParameters(\"drop\", \"item\", \"Bun\", \"on\", \"Table\")",
			"_canPresentRatingRequestToUser()" }, File.ReadAllLines(file));
		File.Delete(file);
	}
}

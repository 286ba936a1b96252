/* Stand-in for the app's iOS native (Objective-C) layer that TBNativeBinding calls through
   DllImport("__Internal"): built into lib__Internal.so; each function prints its name and arguments. */
#include <stdio.h>
#define S(x) ((x) ? (x) : "(null)")
#define SAY(...) do { printf(__VA_ARGS__); putchar('\n'); fflush(stdout); } while (0)

void _loadViews(void) { SAY("_loadViews()"); }
void _loadViewsWithHomeButtonColor(int color) { SAY("_loadViewsWithHomeButtonColor(%d)", color); }
void _unloadViews(void) { SAY("_unloadViews()"); }
void _showTelvelixNews(void) { SAY("_showTelvelixNews()"); }
void _showTelvelixNewsWithCallbackName(const char *callbackName) { SAY("_showTelvelixNewsWithCallbackName(\"%s\")", S(callbackName)); }
void _hideTelvelixNews(void) { SAY("_hideTelvelixNews()"); }
void _showForParents(const char *url) { SAY("_showForParents(\"%s\")", S(url)); }
void _logEvent(const char *eventName) { SAY("_logEvent(\"%s\")", S(eventName)); }
void _logEventWithParameters(const char *eventName, const char *keyName, const char *keyValue)
{ SAY("_logEventWithParameters(\"%s\", \"%s\", \"%s\")", S(eventName), S(keyName), S(keyValue)); }
void _logEventWithTwoParameters(const char *eventName, const char *keyName1, const char *keyValue1,
                                const char *keyName2, const char *keyValue2)
{ SAY("_logEventWithTwoParameters(\"%s\", \"%s\", \"%s\", \"%s\", \"%s\")", S(eventName), S(keyName1), S(keyValue1), S(keyName2), S(keyValue2)); }
void _canPresentRatingRequestToUser(void) { SAY("_canPresentRatingRequestToUser()"); }

/* Stand-in for the publisher's native Android plugin "javabridge": the two values it hands to
   CallJavaBridge come from settings (environment variables), empty when unset. */
#include <stdlib.h>

static const char *setting(const char *name) {
	const char *value = getenv(name);
	return value ? value : "";
}

const char *getOwnApps(void) { return setting("JAVABRIDGE_OWN_APPS"); }

const char *getUserParams(void) { return setting("JAVABRIDGE_USER_PARAMS"); }

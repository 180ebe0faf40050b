/* Stand-in for the native host app's plug-in that the Unity scripts call through HomeNative.
 * A getter returns the setting named after it: the environment variable of the function's name
 * (with a string argument: <name>_<arg>), as malloc'd text ("" when unset; int getters give atoi).
 * A callback writes one line "native: NAME(arg, ...)" to the file named by HOST_LOG
 * (appended), else to stdout, and flushes. Build: gcc -shared -fPIC -o libJalneTroUnityPlugin.so */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static const char *setting(const char *name, const char *arg)
{
    char key[1024];
    if (arg) { snprintf(key, sizeof key, "%s_%s", name, arg); name = key; }
    const char *v = getenv(name);
    return v ? v : "";
}

static void emit(const char *name, int n, const char *a, const char *b)
{
    const char *path = getenv("HOST_LOG");
    FILE *f = path && *path ? fopen(path, "a") : stdout;
    if (!f) f = stdout;
    if (n == 0) fprintf(f, "native: %s()\n", name);
    else if (n == 1) fprintf(f, "native: %s(%s)\n", name, a ? a : "");
    else fprintf(f, "native: %s(%s, %s)\n", name, a ? a : "", b ? b : "");
    if (f == stdout) fflush(f); else fclose(f);
}

#define GET0(N) char *N(void) { return strdup(setting(#N, NULL)); }
#define GET1(N) char *N(const char *a) { return strdup(setting(#N, a ? a : "")); }
#define INT0(N) int N(void) { return atoi(setting(#N, NULL)); }
#define DETECT(N) void N(int *out) { *out = atoi(setting(#N, NULL)); }
#define CB0(N) void N(void) { emit(#N, 0, NULL, NULL); }
#define CB1(N) void N(const char *a) { emit(#N, 1, a, NULL); }
#define CB2(N) void N(const char *a, const char *b) { emit(#N, 2, a, b); }

GET0(_getAppCurrentVersion) GET0(_getBooIsInstall) GET0(_getCharacterIsChange)
GET0(_getCurrentDoubleLensBundlePath) GET0(_getCurrentGifBundlePath) GET0(_getCurrentGifFrameHeight)
GET0(_getCurrentGifFrameRate) GET0(_getCurrentGifFrameWidth) GET0(_getCurrentInitSenceName)
GET0(_getCurrentRecordVideoPath) GET0(_getCurrentRenderGifSaveFolder) GET0(_getCurrentUserInfoFolder)
GET0(_getCurrentFeatureSaveBundleFolder)
GET0(_getFilmPath) GET0(_getFriendsCount) GET0(_getMyHomeJsonData) GET0(_getPhotoBoothOtherJson)
GET0(_getRootUrl) GET0(_unityARInitWithFrontCamera) GET0(_unityCheckBOtherHomeNow)
GET0(_unityGetAppIsForeign) GET0(_unityGetFriendGreetJson) GET0(_unityGetFriendJsonPath)
GET0(_unityGetProfileCharacterOffset)
GET1(_unityGetCharacterJson) GET1(_unityGetDefaultCharacterJson)

INT0(_getNetworkStatus)

DETECT(_detectFacebookInstall) DETECT(_detectInstagramInstall) DETECT(_detectMusicllyInstall)
DETECT(_detectSnapchatInstall)

CB0(_hideRecordBtn) CB0(_reloadData) CB0(_showRecordBtn) CB0(_unityCallNativeAddPage)
CB0(_unityCanNotAddSticker) CB0(_unityExitFriendGreetScene) CB0(_unityFeatureInvariant)
CB0(_unityFilmAllCharaterLoadDoneCallback) CB0(_unityGreetingBackPreRecord) CB0(_unityGreetingPreRecordAudio)
CB0(_unityStopPhotoBoothRenderSucces) CB0(_unityTapScreenAction) CB0(_unityVuforiaNotSupport) CB0(_wantToBack)

CB1(_loadSceneAssetsComplete) CB1(_loadSceneComplete) CB1(_margeDoubleGifFromNativeReceived)
CB1(_margeGifFromNativeError) CB1(_margeGifFromNativeReceived) CB1(_setCurrentInitSenceName)
CB1(_setCurrentRecordVideoPath) CB1(_setUpComplete) CB1(_switchFlashLights) CB1(_toast)
CB1(_unityAddStickerSuccess) CB1(_unityAssembleCharacterFinish) CB1(_unityAvatatPath)
CB1(_unityCanNotAddAinmSticker) CB1(_unityDelStickerName) CB1(_unityDialogCallback)
CB1(_unityDownloadDataStatus) CB1(_unityDownloadProcess) CB1(_unityGifCount) CB1(_unityGifMainfest)
CB1(_unityGreetPlayFinish) CB1(_unityGreetingRecordAudioFinish) CB1(_unityGreetingRecordFinish)
CB1(_unityLogError) CB1(_unityMyHomePhotoSaveDone) CB1(_unityMyhomeIsChange) CB1(_unityReloadData)
CB1(_unitySaveToAlbum) CB1(_unityScenarioName) CB1(_unitySenderMyhomeJsonConfig)
CB1(_unitySenderPhotoBothJsonConfig) CB1(_unityShareToFacebook) CB1(_unityShareToInstagram)
CB1(_unityShareToMore) CB1(_unityShareToMusiclly) CB1(_unityShareToSnapchat) CB1(_unityShareToTwitter)
CB1(_unityShowCurrentSceneSuccess) CB1(_unityTakePhotePath) CB1(_unityVrFilmRecordDoneCallback)

CB2(_unityCallbacFeatureIsChanged) CB2(_unityFeatureItemLockToNative) CB2(_unityRenderResult)

/* C# bool marshals as a 4-byte int. */
void _unityCameraFrontNow(int bFront) { emit("_unityCameraFrontNow", 1, bFront ? "true" : "false", NULL); }

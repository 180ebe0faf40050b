// Scene stand-ins for "Film" (FilmComponent with its logo, loading UI, light and FilmRePlayCam, whose camera and
// AudioSource record the film) and "FriendGreet" (FriendGreetComponent with FriendGreetView, CharacterRoot and
// MicroPhone; its loading view; the main camera facing the avatar, whose "Character1_Hips" collider takes taps).
// Each has a CharacterManager with the avatar prefabs.
using BraroTra;
using FriendGreet;
using Jalnetro.Base;
using Jalnetro.Characters;
using Jalnetro.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        public const string SCENE_FILM = "Film";
        public const string SCENE_FRIEND_GREET = "FriendGreet";

        static void BuildFilm()
        {
            // Both scenes build the same CharacterManager first, with one female and one male
            // avatar prefab.
            FilmCharacterManager();
            // The recorder, its Camera and its AudioSource share one GameObject, and the replay
            // component gets the two by reference.
            GameObject cam = Make("FilmRePlayCam", null, typeof(Camera), typeof(AudioSource), typeof(FilmRePlayCam));
            FilmRePlayCam replay = cam.GetComponent<FilmRePlayCam>();
            replay.NativeCamera = cam.GetComponent<Camera>();
            replay.audioSource = cam.GetComponent<AudioSource>();
            GameObject canvas = Make("Canvas", null, typeof(RectTransform), typeof(Canvas));
            FilmComponent film = Make("FilmComponent", null, typeof(FilmComponent)).GetComponent<FilmComponent>();
            film._logoImage = Make("Logo", canvas.transform, typeof(RectTransform), typeof(Image));
            film._loadingUIObj = Make("LoadingUI", canvas.transform, typeof(RectTransform), typeof(Image));
            film._filmRePlayCam = replay;
            // The light is set through Set by a field name in a string, so the compiler does not
            // catch a rename of that field.
            film.Set("_lightGameObject", Make("Light"));
        }

        static void BuildFriendGreet()
        {
            FilmCharacterManager();
            GameObject cam = Make("Main Camera", null, typeof(Camera));
            // The MainCamera tag is what Camera.main looks for.
            cam.tag = "MainCamera";
            // At 1 unit high and 3 units back on Z, the default rotation looks along +Z toward the
            // origin.
            cam.transform.position = new Vector3(0f, 1f, -3f);
            GameObject loading = Make("LoadingView", null, typeof(RectTransform), typeof(Canvas), typeof(LoadingView));
            GameObject root = Make("FriendGreetComponent", null, typeof(FriendGreetComponent));
            root.GetComponent<FriendGreetComponent>().loadingView = loading.GetComponent<LoadingView>();
            GameObject view = Make("FriendGreetView", root.transform, typeof(RectTransform), typeof(Canvas), typeof(FriendGreetView));
            // No FriendGreetView field is assigned to these children, so keep their names and
            // nesting as they stand.
            GameObject top = Make("TopView", view.transform, typeof(RectTransform));
            GameObject border = Make("Border", top.transform, typeof(RectTransform), typeof(Image));
            Make("TxtGreetCount", border.transform, typeof(RectTransform), typeof(Text));
            Make("BtnClose", top.transform, typeof(RectTransform), typeof(Image), typeof(Button));
            Make("NoGreetView", view.transform, typeof(RectTransform), typeof(Image));
            Make("CharacterRoot", root.transform);
            Make("MicroPhone", root.transform, typeof(MicroPhoneManager));
        }

        static void FilmCharacterManager()
        {
            CharacterManager manager = Make("CharacterManager", null, typeof(CharacterManager)).GetComponent<CharacterManager>();
            manager.femalePrefabs = new[] { AvatarPrefab(Sex.female) };
            manager.malePrefabs = new[] { AvatarPrefab(Sex.male) };
        }
    }
}

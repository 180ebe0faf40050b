// Scene stand-ins for the network jobs. In "Home", children of the Home object (kept across scenes, so the host reaches
// them from any scene): VersionCheck (runs at start), NetWorkCheck (the network watch the downloads listen to),
// InitCharacer (SendJson) and OldJsonToNewJson (MyOldJsonToNewJson, which hands on to InitCharacer).
// "Profile": ProfileShowTopBar with its loading image, the anchor the other avatar stands under and the two avatar
// templates (the avatar prefabs with OtherInitAssembleCharacter), an EventSystem, and on a canvas the drag area whose ProfileRotater
// turns that avatar.
using System.Linq;
using Jalnetro.Resources;
using Jalnetro.UI.Setup;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        public const string SCENE_PROFILE = "Profile";

        static void BuildHomeNetwork()
        {
            // The Home this build made: the last root holding one (a Home kept from before comes first).
            Transform home = Engine.Roots().Last(g => g.GetComponent<Home>() != null).transform;
            Make("VersionCheck", home, typeof(VersionCheck));
            Make("NetWorkCheck", home, typeof(NetWorkCheck));
            InitCharacer init = Make("InitCharacer", home, typeof(InitCharacer)).GetComponent<InitCharacer>();
            Make("OldJsonToNewJson", home, typeof(OldJsonToNewJson)).GetComponent<OldJsonToNewJson>().Set("initInitCharacer", init);
        }

        static void BuildProfile()
        {
            GameObject stage = Make("ProfileStage");
            Transform anchor = Make("FeatureSelectionAnchor", stage.transform).transform;
            ProfileShowTopBar bar = Make("ProfileShowTopBar", null, typeof(ProfileShowTopBar)).GetComponent<ProfileShowTopBar>();
            bar.DownloadImageObj = Make("DownloadImage", bar.transform);
            bar.featureSelectionAnchor = anchor;
            bar.otherfemaleTemplatePrefab = AvatarPrefab(Sex.female, true).transform;
            bar.othermaleTemplatePrefab = AvatarPrefab(Sex.male, true).transform;
            // The area a finger drags to turn the other avatar: ProfileRotater turns the anchor's child.
            Make("EventSystem", null, typeof(EventSystem));
            GameObject canvas = Make("Canvas", null, typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
            GameObject rotate = Make("Profile Rotate Area", canvas.transform, typeof(RectTransform), typeof(Image), typeof(ProfileRotater));
            rotate.GetComponent<ProfileRotater>().user = anchor;
            RotateArea(rotate, rotate.GetComponent<ProfileRotater>());
        }
    }
}

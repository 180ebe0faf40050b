// Scene stand-ins for the avatar editor: "Sex Selection" (SexSelection with its female, male and back buttons),
// "Character Setup" (TopBar, the two anchors the avatar moves between, the feature panel with its tabs, one
// FeatureItemInit list per part type, the shared colour panel and the skin colour grid, the clothes panel with
// SuitItemInit, the rotate areas, an EventSystem) and "Feature Item Debugger" (FeatureItemDebugger with its panels). Item, colour
// and tab prefabs are blank placeholders with the components and references the scripts use.
using System;
using System.Collections.Generic;
using Jalnetro.Characters;
using Jalnetro.Resources;
using Jalnetro.UI;
using Jalnetro.UI.Setup;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        public const string SCENE_FEATURE_DEBUGGER = "Feature Item Debugger";

        // The part tabs, in tab order; FeatureGrid hides those not in the current sex's list.
        static readonly AssetType[] EditorTabs = { AssetType.haircut, AssetType.eyebrow, AssetType.eyeball, AssetType.eyelash, AssetType.beard, AssetType.mouth, AssetType.glass };
        static readonly AssetType[] FemaleTabs = { AssetType.haircut, AssetType.eyebrow, AssetType.eyeball, AssetType.eyelash, AssetType.mouth, AssetType.glass };
        static readonly AssetType[] MaleTabs = { AssetType.haircut, AssetType.eyebrow, AssetType.eyeball, AssetType.beard, AssetType.mouth, AssetType.glass };

        static void BuildSexSelection()
        {
            GameObject canvas = Make("Canvas", null, typeof(RectTransform), typeof(Canvas));
            SexSelection sel = Make("Sex Selection", canvas.transform, typeof(RectTransform), typeof(SexSelection)).GetComponent<SexSelection>();
            EdButton("Female", canvas, sel, "OnClickFemale");
            EdButton("Male", canvas, sel, "OnClickMale");
            sel.Set("backButton", EdButton("Back", canvas, sel, "BackToNative"));
        }

        static void BuildCharacterSetup()
        {
            Transform featureAnchor = Make("Feature Selection Anchor").transform;
            Transform clothesAnchor = Make("Clothes Selection Anchor").transform;
            EdAvatars();
            Make("EventSystem", null, typeof(EventSystem));
            GameObject canvas = Make("Canvas", null, typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));

            // The feature panel. The colour panel comes before the lists, so its grid has started before a list
            // fills it.
            GameObject feature = EdUi("Feature Selection", canvas);
            EdRotateArea("Feature Rotate Area", feature, featureAnchor);
            GameObject loading = EdUi("Loading", feature);
            GameObject mask = EdUi("Mask", feature, typeof(HideSelf));
            mask.SetActive(false);
            GameObject colorPanel = EdUi("Color Panel", feature);
            GameObject colorBackground = EdUi("Color Background", colorPanel, typeof(Image));
            GameObject colors = EdUi("Colors", EdUi("Color Scroll", colorPanel, typeof(ScrollRect)), typeof(ToggleGroup), typeof(HorizontalLayoutGroup), typeof(FeatureItemColorGrid));
            colors.GetComponent<FeatureItemColorGrid>().Set("background", colorBackground)
                .Set("colorTogglePrefab", EdColorPrefab<FeatureItemColorToggle>("Color Item"));

            GameObject types = EdUi("Feature Types", feature, typeof(ToggleGroup), typeof(GridLayoutGroup), typeof(FeatureTypeInit));
            types.GetComponent<FeatureTypeInit>().featurePrefab = EdPrefab("Feature Type", null, typeof(Toggle), typeof(Image));

            ScrollRect scroll = EdUi("Item Scroll", feature, typeof(ScrollRect)).GetComponent<ScrollRect>();
            GameObject itemPrefab = EdFeatureItemPrefab(), labelPrefab = EdLabelPrefab();
            var grid = EdUi("Feature Grid", feature, typeof(ToggleGroup), typeof(FeatureGrid)).GetComponent<FeatureGrid>();
            grid.Set("femaleTypes", new List<AssetType>(FemaleTabs)).Set("maleTypes", new List<AssetType>(MaleTabs));
            GameObject retry = EdButton("Retry", feature, null, null);
            retry.SetActive(false);
            foreach (AssetType type in EditorTabs)
            {
                string title = char.ToUpper(type.ToString()[0]) + type.ToString().Substring(1);
                GameObject list = EdUi(title + " Items", scroll.gameObject, typeof(ToggleGroup), typeof(MixedLayoutGroup), typeof(FeatureItemGrid), typeof(FeatureItemInit));
                list.GetComponent<RectTransform>().sizeDelta = new Vector2(700f, 0f);
                list.GetComponent<FeatureItemGrid>().Set("assetType", type).Set("scroll", scroll);
                list.GetComponent<FeatureItemInit>().Set("assetType", type)
                    .Set("ToggleItemObj", itemPrefab).Set("LabelItemObj", labelPrefab).Set("scroll", scroll)
                    .Set("colorSelectionPanelObj", colorPanel).Set("ReqestLoadingGameObject", loading).Set("MaskUiGameObject", mask)
                    .Set("TapTORetryBtObj", retry).Set("female_defaultIcon", EdTexture()).Set("male_defaultIcon", EdTexture());
                GameObject tab = EdUi(title + " Tab", grid.gameObject, typeof(Toggle), typeof(FeatureToggle));
                tab.GetComponent<Toggle>().group = grid.GetComponent<ToggleGroup>();
                tab.GetComponent<FeatureToggle>().Set("bodyPart", type).Set("grid", list.GetComponent<FeatureItemGrid>());
                // The first tab starts on, with its list shown.
                if (type == EditorTabs[0]) tab.GetComponent<Toggle>().Set("m_IsOn", true);
                else list.SetActive(false);
            }

            // The skin colour tab and its grid.
            GameObject skinTab = EdUi("Skin Color Tab", grid.gameObject, typeof(Toggle), typeof(SkinColorToggle));
            skinTab.GetComponent<Toggle>().group = grid.GetComponent<ToggleGroup>();
            GameObject skin = EdUi("Skin Colors", scroll.gameObject, typeof(ToggleGroup), typeof(MixedLayoutGroup), typeof(SkinColorItemGrid));
            skin.GetComponent<RectTransform>().sizeDelta = new Vector2(700f, 0f);
            skin.SetActive(false);
            GameObject blocker = EdUi("Skin Blocker", feature);
            blocker.SetActive(false);
            skin.GetComponent<SkinColorItemGrid>().Set("scroll", scroll).Set("downloadingWindowBlocker", blocker)
                .Set("colorSelectionPanelObj", colorPanel).Set("ReqestLoadingGameObject", loading).Set("TapTORetryBtObj", retry)
                .Set("colorTogglePrefab", EdColorPrefab<SkinColorItemToggle>("Skin Color Item"));
            skinTab.GetComponent<SkinColorToggle>().grid = skin.GetComponent<SkinColorItemGrid>();

            // The clothes panel.
            GameObject clothes = EdUi("Clothes Selection", canvas);
            clothes.SetActive(false);
            EdUi("Clothes Background", clothes, typeof(Image), typeof(ClothSelectBg)).GetComponent<ClothSelectBg>()
                .Set("GirlBg", EdSprite()).Set("BoyBg", EdSprite());
            EdRotateArea("Clothes Rotate Area", clothes, clothesAnchor);
            ScrollRect suitScroll = EdUi("Suit Scroll", clothes, typeof(ScrollRect)).GetComponent<ScrollRect>();
            GameObject suits = EdUi("Suit Items", suitScroll.gameObject, typeof(ToggleGroup), typeof(MixedLayoutGroup), typeof(SuitItemInit));
            suits.GetComponent<RectTransform>().sizeDelta = new Vector2(700f, 0f);
            GameObject suitMask = EdUi("Mask", clothes, typeof(HideSelf));
            suitMask.SetActive(false);
            GameObject suitRetry = EdButton("Retry", clothes, null, null);
            suitRetry.SetActive(false);
            suits.GetComponent<SuitItemInit>().Set("ToggleItemObj", EdSuitItemPrefab()).Set("scroll", suitScroll)
                .Set("ReqestLoadingGameObject", EdUi("Loading", clothes)).Set("MaskUiGameObject", suitMask)
                .Set("TapTORetryBtObj", suitRetry).Set("female_defaultIcon", EdTexture()).Set("male_defaultIcon", EdTexture());

            // The top bar, with the buttons wired to its handlers (the retry buttons too).
            TopBar top = Make("Top bar", canvas.transform, typeof(RectTransform), typeof(TopBar)).GetComponent<TopBar>();
            top.featureSelection = feature;
            top.clothesSelection = clothes;
            top.featureSelectionAnchor = featureAnchor;
            top.clothesSelectionAnchor = clothesAnchor;
            EdButton("Back", top.gameObject, top, "OnBack");
            EdButton("OK", top.gameObject, top, "OnOK");
            EdButton("Clothes Tab", feature, top, "SelectCloth");
            retry.GetComponent<Button>().onClick.AddPersistentListener(top, "ClickRetry");
            suitRetry.GetComponent<Button>().onClick.AddPersistentListener(top, "ClickRetry");
        }

        // The editor's debug variant: FeatureItemDebugger walks a female avatar from the feature to the clothes panel.
        static void BuildFeatureItemDebugger()
        {
            Transform featureAnchor = Make("Feature Selection Anchor").transform;
            Transform clothesAnchor = Make("Clothes Selection Anchor").transform;
            EdAvatars();
            GameObject canvas = Make("Canvas", null, typeof(RectTransform), typeof(Canvas));
            GameObject feature = EdUi("Feature Selection", canvas);
            GameObject clothes = EdUi("Clothes Selection", canvas);
            clothes.SetActive(false);
            var debugger = Make("Feature Item Debugger", canvas.transform, typeof(RectTransform), typeof(FeatureItemDebugger)).GetComponent<FeatureItemDebugger>();
            debugger.sex = Sex.female;
            debugger.featureSelection = feature;
            debugger.clothesSelection = clothes;
            debugger.featureSelectionAnchor = featureAnchor;
            debugger.clothesSelectionAnchor = clothesAnchor;
            EdButton("Back", debugger.gameObject, debugger, "OnBack");
            EdButton("OK", debugger.gameObject, debugger, "OnOK");
        }

        // The spawner of the user's avatar, with the avatar prefab of each sex.
        static void EdAvatars()
        {
            CharacterSpawner spawner = Make("CharacterSpawner", null, typeof(CharacterSpawner)).GetComponent<CharacterSpawner>();
            spawner.femalePrefab = AvatarPrefab(Sex.female);
            spawner.malePrefab = AvatarPrefab(Sex.male);
        }

        // A part item: Toggle, FeatureItemToggle and DownLoadIconImage on the root; the icon, the background shown
        // until the icon has loaded, the download button (shown once the icon is in, while the bundle is not on
        // disk), the progress, and the lock.
        static GameObject EdFeatureItemPrefab()
        {
            GameObject root = EdPrefab("Feature Item", null, typeof(Toggle), typeof(FeatureItemToggle), typeof(DownLoadIconImage));
            DownLoadIconImage icon = root.GetComponent<DownLoadIconImage>();
            FeatureItemToggle toggle = root.GetComponent<FeatureItemToggle>();
            EdThumbnail(root, toggle, icon);
            icon.Set("DownLoadBtObj", EdPrefabButton("Download", root, icon, "DownLoadAssetBunldeWith"))
                .Set("BooLockBtObj", EdPrefabButton("Lock", root, icon, "FeatureItemLock"));
            toggle.Set("downloadButton", icon.DownLoadBtObj).Set("_DownLoadIconImage", icon);
            return root;
        }

        // A list label: an item without a bundle for this platform, shown by its name.
        static GameObject EdLabelPrefab()
        {
            GameObject root = EdPrefab("Feature Label", null, typeof(DownLoadIconImage));
            DownLoadIconImage icon = root.GetComponent<DownLoadIconImage>();
            icon.Set("IconRawImage", EdPrefab("Icon", root, typeof(RawImage)).GetComponent<RawImage>())
                .Set("titleLb", EdPrefab("Title", root, typeof(Text)).GetComponent<Text>())
                .Set("DownLoadBgObj", EdPrefab("Download Bg", root, typeof(Image)));
            return root;
        }

        // A suit item: Toggle, ClothesSuitToggle and DownLoadSuit on the root, with the same parts as a part item.
        static GameObject EdSuitItemPrefab()
        {
            GameObject root = EdPrefab("Suit Item", null, typeof(Toggle), typeof(ClothesSuitToggle), typeof(DownLoadSuit));
            DownLoadSuit suit = root.GetComponent<DownLoadSuit>();
            ClothesSuitToggle toggle = root.GetComponent<ClothesSuitToggle>();
            EdThumbnail(root, toggle, suit);
            suit.Set("DownLoadBtObj", EdPrefabButton("Download", root, suit, "DownLoadAssetBunldeWith"))
                .Set("BooLockBtObj", EdPrefabButton("Lock", root, suit, "SuitItemLock"));
            toggle.Set("downloadButton", suit.DownLoadBtObj).Set("downLoadSuit", suit);
            return root;
        }

        // The parts both item kinds share: the icon, the background shown until it has loaded, and the progress.
        static void EdThumbnail(GameObject root, ThumbnailToggle toggle, MonoBehaviour downloader)
        {
            RawImage icon = EdPrefab("Icon", root, typeof(RawImage)).GetComponent<RawImage>();
            GameObject progress = EdPrefab("Progress", root);
            progress.SetActive(false);
            toggle.Set("toggle", root.GetComponent<Toggle>()).Set("rawImage", icon).Set("downloadProgress", progress)
                .Set("progressText", EdPrefab("Progress Text", progress, typeof(Text)).GetComponent<Text>());
            downloader.Set("IconRawImage", icon).Set("DownLoadBgObj", EdPrefab("Download Bg", root, typeof(Image)));
        }

        // A colour swatch: Toggle and Image on the root, with the ColorToggle that stores the pick.
        static T EdColorPrefab<T>(string name) where T : ColorToggle
        {
            GameObject root = EdPrefab(name, null, typeof(Toggle), typeof(Image), typeof(T));
            T item = root.GetComponent<T>();
            item.Set("mImage", root.GetComponent<Image>()).Set("mToggle", root.GetComponent<Toggle>());
            return item;
        }

        // The area a finger drags to turn the avatar, CharacterRotater turning the anchor that holds it.
        static void EdRotateArea(string name, GameObject parent, Transform anchor)
        {
            GameObject area = EdUi(name, parent, typeof(Image), typeof(CharacterRotater));
            area.GetComponent<CharacterRotater>().rootCharacter = anchor;
            RotateArea(area, area.GetComponent<CharacterRotater>());
        }

        // A rotate area covers the screen behind the panels; its EventTrigger sends the drag to the rotater's
        // OnBeginDrag, OnDrag and OnEndDrag.
        static void RotateArea(GameObject area, Component rotater)
        {
            ((RectTransform)area.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            OnEvent(area, EventTriggerType.BeginDrag, rotater, "OnBeginDrag");
            OnEvent(area, EventTriggerType.Drag, rotater, "OnDrag");
            OnEvent(area, EventTriggerType.EndDrag, rotater, "OnEndDrag");
        }

        // An EventTrigger entry as the Inspector wires it: the event calls the method on the target, with the
        // fixed argument when one is given.
        static void OnEvent(GameObject g, EventTriggerType id, Component target, string method, object argument = null)
        {
            EventTrigger trigger = g.GetComponent<EventTrigger>();
            if (trigger == null) trigger = g.AddComponent<EventTrigger>();
            EventTrigger.Entry entry = trigger.triggers.Find(e => e.eventID == id);
            if (entry == null) trigger.triggers.Add(entry = new EventTrigger.Entry { eventID = id });
            entry.callback.AddPersistentListener(target, method, argument);
        }

        static GameObject EdUi(string name, GameObject parent, params Type[] components)
        {
            var types = new List<Type> { typeof(RectTransform) };
            types.AddRange(components);
            return Make(name, parent.transform, types.ToArray());
        }

        static GameObject EdButton(string name, GameObject parent, Component target, string method)
        {
            GameObject button = EdUi(name, parent, typeof(Image), typeof(Button));
            if (target != null) button.GetComponent<Button>().onClick.AddPersistentListener(target, method);
            return button;
        }

        static GameObject EdPrefab(string name, GameObject parent, params Type[] components)
        {
            GameObject g = Engine.CreatePrefab(name, true);
            foreach (Type t in components) g.AddComponent(t);
            if (parent != null) g.transform.SetParent(parent.transform, false);
            return g;
        }

        static GameObject EdPrefabButton(string name, GameObject parent, Component target, string method)
        {
            GameObject button = EdPrefab(name, parent, typeof(Image), typeof(Button));
            button.GetComponent<Button>().onClick.AddPersistentListener(target, method);
            button.SetActive(false);
            return button;
        }

        static Texture2D EdTexture() { return new Texture2D(2, 2); }

        static Sprite EdSprite() { return Sprite.Create(EdTexture(), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f)); }
    }
}

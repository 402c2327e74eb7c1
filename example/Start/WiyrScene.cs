// The WIYR scene ("walk in your room") as its scene file holds it: controller and room loader, the walking camera, sticks, menu.
using UnityEngine;
using UnityEngine.UI;
using static Kit;

static class WiyrScene
{
    public static void Build()
    {
        // The walking camera: a physical body with the camera, turned by the head (gyroscope) or the right stick.
        GameObject body = Go("MoveController");
        body.Add<Rigidbody>("mass", 0.1f, "drag", 5f);
        MoveController mc = body.Add<MoveController>("StickRotateSpeed", 1f, "CameraCollider", body.Add<SphereCollider>());
        GameObject cam = Go("Camera", body.transform);
        cam.tag = "MainCamera";
        mc.UnityCamera = cam.Add<Camera>();
        mc.Head = Go("Head", body.transform).Add<GvrHead>();

        // The sticks (bottom left walks, bottom right turns), the rest of the screen taps the room's buttons.
        Transform c = Ui("Canvas", null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height).transform;
        c.gameObject.Add<Canvas>();
        mc.SceneTouchRegion = Ui("SceneTouchRegion", c, 0, 0, Screen.width, Screen.height).GetComponent<RectTransform>();
        mc.TranslationStickRegion = Ui("TranslationStickRegion", c, -300, -700, 400, 400).GetComponent<RectTransform>();
        mc.RotationStickRegion = Ui("RotationStickRegion", c, 300, -700, 400, 400).GetComponent<RectTransform>();
        Image left = Img("Left Stick", mc.TranslationStickRegion);
        Image right = Img("Right Stick", mc.RotationStickRegion);
        left.sprite = right.sprite = Sprite("stick");
        GameObject instructions = Ui("Instructions", c, 0, 0, 1080, 1400, false);
        Image instructionImage = Img("InstructionImage", instructions.transform);
        Toggle hamburger = Tgl("Hamburger", c, null, false, instructions, "SetActive", null, -460, 880);

        // The controller and the room loader under it: the room bundle for the locale is placed when it has arrived.
        Go("EnvironmentController").Add<EnvironmentController>("_environmentMap", new Texture2D(1, 1) { name = "environment map" });
        GameObject controller = Go("WIYRController");
        WIYRController wiyr = controller.Add<WIYRController>();
        Btn("Home", c, null, wiyr, "Home", x: 460, y: 880);
        GameObject eacObject = Go("ExternalAssetController", controller.transform);
        Go("ProductInfoDownloaderJSON", controller.transform).Add<ProductInfoDownloaderJSON>();
        ExternalAssetController eac = eacObject.Add<ExternalAssetController>();
        AssetLoaderController loader = eacObject.Add<AssetLoaderController>();
        On(Event(loader, "_onDownloadFinished"), eac, "PlaceRoom");
        On(Event(loader, "_onDownloadFinished"), wiyr, "RevealRoom");
        Transform models = Go("Models", controller.transform).transform;
        Transform debug = Go("Debug", controller.transform, false).transform;
        Set(eac, "_assetLoader", loader, "_markerParent", models, "_markerlessParent", models, "_models", models,
            "_productId", Txt("Product Id", debug), "_objectTransform", Txt("Object Transform", debug), "_cameraTransform", Txt("Camera Transform", debug));

        // The button put at each door's trigger.
        GameObject button = Go("AnimationButton");
        button.Add<MeshRenderer>("_materials", new[] { new Material(Shader.Find("Billboard")) { name = "billboard" } });
        button.Add<SphereCollider>();
        button.Add<WorldButton>();
        Set(wiyr, "_mc", mc, "_eac", eac, "_animationButtonPrefab", Asset(button), "_hamburgerToggle", hamburger,
            "_leftStickSprite", left.rectTransform, "_rightStickSprite", right.rectTransform, "_stickOffsetMultiplier", 2f,
            "_instructionImage", instructionImage.gameObject, "_imageWithGyro", Sprite("instructions with gyroscope"),
            "_imageWithoutGyro", Sprite("instructions without gyroscope"));
    }
}

/*
 * Constructs the game scene from code inside the engine's scene load: physics layers, the camera
 * carrying the UI canvas, popups, screens, the ball field with its launcher, and the prefab
 * objects. Build runs these steps in a fixed order because later steps look up objects made by
 * earlier ones, such as the GameFrame's PointBar read by BuildField and the QuestItem prefab read
 * by BuildFrames. Each game script added through Add or Resolve is recorded in the shared Scripts
 * list. Wire then walks that list and fills serialized fields that are still empty, creating
 * children by path or by field name where needed. Resolve can add and wire more scripts while this
 * runs, so the list grows during wiring.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.Game.Enviroments;
using Assets.Game.Queue;
using Assets.Game.Quests.Controls;
using Assets.Game.UI;
using Assets.Game.UI.Animations;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Controls.Animations;
using Assets.Game.UI.Controls.Pokemons;
using Assets.Game.UI.Frames;
using Assets.Game.UI.Frames.Base;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.Access.Enums;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the game's scene in code, as the scene file would hold it: the camera with the UI
    /// canvas and its screens, the popups, the ball field with its launcher and walls, and the
    /// prefabs the pools clone. Fields a scene sets are set here; [Mapping] fields and other empty
    /// UI fields get a child named after the field (see Wire).
    /// </summary>
    public static class SceneBuilder
    {
        /// <summary>
        /// One ball's width in scene units, which sets the field's width. The walls stand at ±(3.5
        /// × 60 + 30) = ±240 and are 60 wide, so their inner faces are at ±210: a row of 7 balls,
        /// matching the 7 × BallSize launcher zone.
        /// </summary>
        public const int BallSize = 60;

        /// <summary>Builds the scene inside the engine's scene load; the game starts on the next frame.</summary>
        public static void Load()
        {
            EngineHost.LoadScene(Build);
        }

        /// <summary>
        /// Names of fields the game fills while it runs. Wire skips any field with one of these
        /// names, on every script and whatever the field's type, so no placeholder child is created
        /// for them.
        /// </summary>
        private static readonly HashSet<string> RuntimeFields = new HashSet<string>
        {
            "SelectedBall", "MinColliderBall", "CurrentFrame", "RefreshColorsFrame", "Target"
        };

        /// <summary>
        /// Game scripts collected by Add and Resolve; Wire walks this list. It is cleared at the
        /// start of Build so that a second load does not rewire objects from an earlier scene.
        /// </summary>
        private static readonly List<MonoBehaviour> Scripts = new List<MonoBehaviour>();

        private static void Build()
        {
            // Empties the list before anything is added, so it only holds scripts of the scene
            // being built now.
            Scripts.Clear();
            // 480 × 854 matches the UI root's sizeDelta, and the camera's orthographic size of 427
            // is half of 854, so one scene unit maps to one pixel.
            Screen.SetResolution(480, 854, false);
            LayerMask.SetLayerName(0, "Default");
            // Each LayerType value is used directly as a layer index, so the enum's numbers must
            // fall within the 32 layers.
            foreach (LayerType layer in Enum.GetValues(typeof(LayerType)))
                LayerMask.SetLayerName((int)layer, layer.ToString());
            // The project's collision matrix: balls join through their triggers (Balls), bounce on
            // walls through their solid colliders (WallCollision), and reach the launcher zone and
            // the bottom (Dead).
            for (int a = 0; a < 32; a++)
                for (int b = 0; b < 32; b++)
                    Physics2D.IgnoreLayerCollision(a, b, true);
            // IgnoreLayerCollision applies to a pair of layers, so each call below enables contact
            // both ways between its two layers.
            Physics2D.IgnoreLayerCollision((int)LayerType.Balls, (int)LayerType.Balls, false);
            Physics2D.IgnoreLayerCollision((int)LayerType.WallCollision, (int)LayerType.Wall, false);
            Physics2D.IgnoreLayerCollision((int)LayerType.Balls, (int)LayerType.Dead, false);

            var camera = new GameObject("Main Camera");
            var gameCamera = camera.AddComponent<Camera>();
            // Half of the 854 screen height, so the view spans exactly the UI canvas.
            gameCamera.orthographicSize = 427;
            camera.AddComponent<CameraShake>();
            camera.AddComponent<Modifier>();
            // The camera sits at z -100. The UI and the launcher board are its children at local z
            // 100, which puts both at world z 0, in the ball field's plane.
            camera.transform.position = new Vector3(0, 0, -100);

            // Node gives the object a RectTransform, which the cast on the next line depends on.
            var ui = Node("UI", camera.transform);
            ui.transform.localPosition = new Vector3(0, 0, 100);
            ((RectTransform)ui.transform).sizeDelta = new Vector2(480, 854);
            var canvas = ui.AddComponent<Canvas>();
            canvas.worldCamera = gameCamera;
            // Add records FrameCanvasSystem in Scripts when IsGameScript accepts it, so its
            // remaining fields are filled by Wire at the end of Build.
            var system = Add<FrameCanvasSystem>(ui);
            system.GameCamera = gameCamera;
            system.GameCanvas = canvas;

            var prefabs = new GameObject("Prefabs");
            var prefabAccess = Add<PrefabAccess>(new GameObject("PrefabAccess"));
            // Prefabs are built first because BuildFrames reads the QuestItem prefab from
            // prefabAccess, and the ball prefab is handed to BuildField.
            var ballPrefab = BuildPrefabs(prefabs, prefabAccess);

            // Popups come before the screens because BuildFrames gives the quests screen
            // system.QuestScore, which is created here.
            BuildPopups(ui, system);
            BuildFrames(ui, system, prefabAccess);
            // The field comes after the screens because it looks up "GameFrame" and its "PointBar"
            // under the UI root, and it puts AimText and SwitchCountText under that HUD.
            BuildField(camera, gameCamera, ballPrefab, ui);
            // "Background" exists only once BuildField has created it, so this lookup must stay
            // after that call.
            system.BackGround = ui.transform.Find("Background").gameObject;

            // The loop runs over a copy because Resolve adds newly created scripts to Scripts
            // while wiring. It wires those new scripts itself, so the copy only has to cover the
            // scripts present before wiring began.
            foreach (var script in Scripts.ToArray())
                Wire(script);
            // This runs after the wiring loop, so the scripts under the prefabs root already have
            // their fields filled when the root is handed to MakePrefab.
            EngineHost.MakePrefab(prefabs);
        }

        // ---------------------------------------------------------------- field and launcher

        private static void BuildField(GameObject camera, Camera gameCamera, GameObject ballPrefab, GameObject ui)
        {
            var background = Node("Background", ui.transform);
            var fieldUi = Node("Field", background.transform);
            // The x position is the wall's centre. With BallSize 60 the left wall sits at -240,
            // the left edge of the 480-wide screen.
            var leftWall = Wall("LeftWallPrefub", fieldUi.transform, -(3.5f * BallSize + 30));
            var rightWall = Wall("RightWallPrefub", fieldUi.transform, 3.5f * BallSize + 30);

            var containerObject = new GameObject("BallContainer");
            var container = Add<BallContainer>(containerObject);
            // The container clones this ball prefab. Its size and its start height of 360 are set
            // next, in scene units.
            container.BallPrefub = ballPrefab;
            container.StartY = 360;
            container.BallSize = BallSize;
            container.CameraSpeed = 3;
            container.CameraTr = camera.transform;
            container.Canv = ui.GetComponent<Canvas>();
            var hud = ui.transform.Find("GameFrame");
            // This requires BuildFrames to have already created a GameFrame with a child named
            // exactly "PointBar".
            container.PointBar = hud.Find("PointBar").GetComponent<PointBar>();
            // Ten named sprites, Ball0 to Ball9.
            container.BallSprites = Sprites("Ball", 10);
            // The walls go into private fields by reflection. If the field name does not exist on
            // BallContainer, GetField returns null and the SetValue call throws.
            Set(container, "_leftWall", leftWall.transform);
            Set(container, "_rightWall", rightWall.transform);

            var explosions = Add<ExplosionContainer>(new GameObject("ExplosionContainer"));
            // Each explosion prefab is tagged with the SpecState it shows. Plain explosions use
            // None and hits use Simple.
            explosions.ExplosionPrefub = Explosion("Explosion", SpecState.None);
            explosions.BombPrefub = Explosion("Bomb", SpecState.Bomb);
            explosions.ElectroPrefub = Explosion("Electro", SpecState.Electro);
            explosions.GlassesPrefub = Explosion("Glasses", SpecState.Multy);
            explosions.HitPrefub = Explosion("Hit", SpecState.Simple);
            container.Explosions = explosions;

            var digits = Add<DigitContainer>(new GameObject("DigitContainer"));
            // Ten digit objects, Digit0 to Digit9, each with world-space TextMeshPro text and a
            // Digit script.
            for (int i = 0; i < 10; i++)
            {
                var digit = new GameObject("Digit" + i);
                digit.transform.SetParent(digits.transform);
                digit.AddComponent<TextMeshPro>();
                Add<Digit>(digit);
            }

            // The launcher rides with the camera, below the field.
            var board = new GameObject("QueueBoard");
            board.transform.SetParent(camera.transform);
            // Local y -330 puts the launcher low in the 854-high view (whose half-height is 427).
            // The z of 100 cancels the camera's -100, so the board sits at world z 0.
            board.transform.localPosition = new Vector3(0, -330, 100);
            var queue = Add<QueueBoard>(board);
            queue.GameCamera = gameCamera;
            queue.BallSource = Child("BallSource", board.transform, 0, 0);
            // Both pose arrays are sized by QueueBoard.QueueCount, so the loop fills every slot.
            queue.Poses = new Transform[QueueBoard.QueueCount];
            queue.BeginPoses = new Transform[QueueBoard.QueueCount];
            for (int i = 0; i < QueueBoard.QueueCount; i++)
            {
                // Queue slots step 40 units to the right from x 80: the first sits at 80 and the
                // second at 120. Every begin pose shares the point (240, -20) on the screen's
                // right edge.
                queue.Poses[i] = Child("Pose" + i, board.transform, 80 + i * 40, -20);
                queue.BeginPoses[i] = Child("BeginPose" + i, board.transform, 240, -20);
            }
            var launcher = Child("Launcher", board.transform, 0, 0).gameObject;
            queue.Launcher = Add<LaserBeam>(launcher);
            queue.Launcher.GameCamera = gameCamera;
            // Four line renderers under the launcher start inactive.
            for (int i = 0; i < 4; i++)
            {
                var line = Child("Line" + i, launcher.transform, 0, 0).gameObject;
                line.AddComponent<LineRenderer>();
                line.SetActive(false);
            }
            // The aim text and the switch counter live on the GameFrame HUD rather than under the
            // launcher, so they sit in the UI canvas.
            queue.Launcher.AimText = Text("AimText", hud);
            queue.SwitchCountText = Text("SwitchCountText", hud);
            // The ping-pong text animation goes on the same object as the switch counter text.
            queue.SwitchNotExistsAnimation = Add<TextColorPingPong>(queue.SwitchCountText.gameObject);

            var source = Child("BallSourceZone", board.transform, 0, 40).gameObject;
            // Dead is enabled only against Balls, so this trigger zone only reacts to balls.
            source.layer = (int)LayerType.Dead;
            source.AddComponent<BoxCollider2D>().isTrigger = true;
            // 7 × 60 = 420 wide, the same span as the gap between the walls' inner faces.
            source.GetComponent<BoxCollider2D>().size = new Vector2(7 * BallSize, BallSize);
            Add<BallSourceBehaviour>(source);

            var bottom = Child("BottomWall", board.transform, 0, -200).gameObject;
            bottom.layer = (int)LayerType.Dead;
            bottom.AddComponent<BoxCollider2D>().isTrigger = true;
            // Much wider than the 480 screen, so a ball falling past the launcher meets this
            // trigger anywhere across the field.
            bottom.GetComponent<BoxCollider2D>().size = new Vector2(1000, 100);
            Add<BottomWall>(bottom);
        }

        /// <summary>
        /// Builds one wall: a solid collider on the Wall layer with a Wall script, and a same-sized
        /// child collider on the WallCollision layer.
        /// </summary>
        private static GameObject Wall(string name, Transform parent, float x)
        {
            var wall = new GameObject(name);
            wall.transform.SetParent(parent);
            wall.transform.localPosition = new Vector3(x, 0, 0);
            wall.layer = (int)LayerType.Wall;
            // 60 wide and 4000 tall, so the wall covers the field for the whole length the camera
            // can scroll.
            wall.AddComponent<BoxCollider2D>().size = new Vector2(60, 4000);
            Add<Wall>(wall);
            // The aiming laser bounces off the wall's beam collider.
            var beam = Child("Beam", wall.transform, 0, 0).gameObject;
            beam.layer = (int)LayerType.WallCollision;
            beam.AddComponent<BoxCollider2D>().size = new Vector2(60, 4000);
            return wall;
        }

        // ---------------------------------------------------------------- prefabs

        private static GameObject BuildPrefabs(GameObject root, PrefabAccess access)
        {
            // The ball prefab sits under the prefabs root. It is returned at the end, not stored
            // in PrefabAccess.
            var ball = new GameObject("Ball");
            ball.transform.SetParent(root.transform);
            ball.layer = (int)LayerType.Balls;
            ball.AddComponent<Rigidbody2D>();
            // The ball's main collider is a trigger on the Balls layer, the only layer pair where
            // balls meet each other.
            ball.AddComponent<CircleCollider2D>().isTrigger = true;
            ball.AddComponent<TrailRenderer>();
            var script = ball.AddComponent<Ball>();
            Child("Selected", ball.transform, 0, 0);
            var draw = Child("draw", ball.transform, 0, 0);
            Child("sprite", draw, 0, 0).gameObject.AddComponent<SpriteRenderer>();
            Child("bomb", draw, 0, 0).gameObject.AddComponent<SpriteRenderer>();
            // The wallcollision child has a second circle collider, which is not a trigger.
            Child("wallcollision", ball.transform, 0, 0).gameObject.AddComponent<CircleCollider2D>();
            script.DrawTr = draw;
            script.SpecBomb = Child("SpecBomb", ball.transform, 0, 0).gameObject;
            script.SpecElectro = Child("SpecElectro", ball.transform, 0, 0).gameObject;
            script.HelpParticle = Child("HelpParticle", ball.transform, 0, 0).gameObject.AddComponent<ParticleSystem>();

            // PrefabAccess is indexed by PrefabType cast to int, so the enum values must run 0 to
            // n-1. Any type not assigned below stays null.
            access.Prefabs = new GameObject[Enum.GetValues(typeof(PrefabType)).Length];
            access.Prefabs[(int)PrefabType.GotStarParticlePrefab] = Prefab<GotStarAnimation>(root, "GotStarParticlePrefab");
            var stockItem = Prefab<PokemonStockItem>(root, "PokemonStockItem");
            stockItem.AddComponent<Image>();
            Text("Menu_Free", stockItem.transform).text = "Free";
            // The click listener is added as a persistent one, the way a listener would be stored
            // with a scene.
            stockItem.AddComponent<Button>().onClick.AddPersistentListener(stockItem.GetComponent<PokemonStockItem>().OnPokemonStokItemClick);
            access.Prefabs[(int)PrefabType.PokemonStockItem] = stockItem;
            access.Prefabs[(int)PrefabType.BonusBalloon] = Prefab<Assets.Game.UI.Behaviours.BonusBalloon>(root, "BonusBalloon");
            access.Prefabs[(int)PrefabType.PokemonItem] = Prefab<PokemonControl>(root, "PokemonItem");
            access.Prefabs[(int)PrefabType.NotFoundedPokemonPrefab] = Prefab<PokemonNotFoundedControl>(root, "NotFoundedPokemonPrefab");
            access.Prefabs[(int)PrefabType.QuestItem] = QuestItemPrefab(root);
            return ball;
        }

        /// <summary>
        /// Creates a UI node under the prefabs root with one script of type T, recorded for wiring
        /// like any other.
        /// </summary>
        private static GameObject Prefab<T>(GameObject root, string name) where T : MonoBehaviour
        {
            var prefab = Node(name, root.transform);
            Add<T>(prefab);
            return prefab;
        }

        private static GameObject QuestItemPrefab(GameObject root)
        {
            var prefab = Node("QuestItem", root.transform);
            var item = Add<QuestItem>(prefab);
            item.ExecuteButton = Button("ExecuteButton", prefab.transform);
            item.ExecuteButton.onClick.AddPersistentListener(item.OnExecuteClick);
            item.CompleteButton = Button("CompleteButton", prefab.transform);
            item.CompleteButton.onClick.AddPersistentListener(item.OnCompleteClick);
            // Eight potion images, Potions0 to Potions7, under a "Potions" group node.
            item.Potions = Images("Potions", prefab.transform, 8);
            return prefab;
        }

        /// <summary>
        /// Creates an explosion prefab: a particle system on the root and another on a "Waves"
        /// child, plus an ExplosionControl holding its SpecState. It is passed to MakePrefab
        /// straight away instead of being placed under the prefabs root.
        /// </summary>
        private static GameObject Explosion(string name, SpecState type)
        {
            var prefab = new GameObject(name);
            prefab.AddComponent<ParticleSystem>();
            Child("Waves", prefab.transform, 0, 0).gameObject.AddComponent<ParticleSystem>();
            Add<ExplosionControl>(prefab).Type = type;
            EngineHost.MakePrefab(prefab);
            return prefab;
        }

        // ---------------------------------------------------------------- popups

        private static void BuildPopups(GameObject ui, FrameCanvasSystem system)
        {
            var popups = Node("Popups", ui.transform);

            // The quest score popup is created inactive and is not built through Frame, so it gets
            // no Buttons array or CanvasGroup.
            var score = Node("QuestScore", popups.transform, false);
            system.QuestScore = Add<QuestScore>(score);
            system.QuestScore.CloseButton = Button("CloseButton", score.transform).gameObject;
            // The close and leaderboard buttons are hooked directly to methods of the QuestScore
            // script.
            system.QuestScore.CloseButton.GetComponent<Button>().onClick.AddPersistentListener(system.QuestScore.CloseGame);
            system.QuestScore.LeaderBoardButton = Button("LeaderBoardButton", score.transform).gameObject;
            system.QuestScore.LeaderBoardButton.GetComponent<Button>().onClick.AddPersistentListener(system.QuestScore.OpenLeaderboard);

            system.OpenChestFrame = Popup<OpenChestControl>(popups, "OpenChestFrame");
            // Three chest cards, each with a puzzle progress bar that also carries a
            // ChangeValueControl.
            system.OpenChestFrame.Items = new ChestItem[3];
            for (int i = 0; i < 3; i++)
            {
                var card = Add<ChestItem>(Node("ChestItem" + i, system.OpenChestFrame.transform));
                card.Puzzles = Add<PuzzlesProgressBar>(Node("Puzzles", card.transform));
                Add<ChangeValueControl>(card.Puzzles.gameObject);
                system.OpenChestFrame.Items[i] = card;
            }
            system.FoundedPokemonFrame = Popup<FoundedPokemonControl>(popups, "FoundedPokemonFrame");
            system.FoundedPokemonFrame.gameObject.AddComponent<Button>();
            system.NotEnoughtFrame = Popup<NotEnoughtCurrencyControl>(popups, "NotEnoughtFrame");
            system.GiftsFrame = Popup<GiftsFrame>(popups, "GiftsFrame", "BackButton").gameObject;
            system.LoadingVideoFrame = Popup<LoadingVideoFrame>(popups, "LoadingVideoFrame").gameObject;
            var gift = Popup<GetGiftFrame>(popups, "GetGiftFrame");
            gift.GiftImg = Image("GiftImg", gift.transform);
            gift.GiftImg.gameObject.AddComponent<Animator>();
            gift.Gifts = Sprites("Gift", 3);
            system.GetGiftFrame = gift.gameObject;
            // This popup goes into a private field of the system by reflection, with a BackButton
            // created through Frame.
            Set(system, "_collectStarsForOpenFrame", Popup<CollectStarsForOpenFrame>(popups, "CollectStarsForOpenFrame", "BackButton"));

            // The waves and top-bar nodes are direct children of the UI root and stay active. The
            // top bar holds one counter for each of the three currencies.
            var waves = Node("Waves", ui.transform);
            system.WavesObject = waves;
            system.TopFrame = Node("TopFrame", ui.transform);
            Currencies(system.TopFrame.transform, CurrencyType.Coins, CurrencyType.Sapphire, CurrencyType.Hearts);
        }

        /// <summary>
        /// Builds a frame through Frame and makes sure it starts inactive. Popups open only when
        /// the game shows them.
        /// </summary>
        private static T Popup<T>(GameObject parent, string name, params string[] buttons) where T : FrameBase
        {
            var frame = Frame<T>(parent.transform, name, buttons);
            frame.gameObject.SetActive(false);
            return frame;
        }

        // ---------------------------------------------------------------- screens

        private static void BuildFrames(GameObject ui, FrameCanvasSystem system, PrefabAccess prefabs)
        {
            // Every screen below is built through Frame, so each starts inactive with its named
            // buttons in the given order.
            var t = ui.transform;
            Frame<PegiFrame>(t, "PegiFrame");

            // Frame fills splash.Buttons in argument order: PlayButton is index 0 and BackButton
            // is index 3.
            var splash = Frame<SplashFrame>(t, "SplashFrame", "PlayButton", "SettingsButton", "QuestsButton", "BackButton");
            // This replaces the empty Margins array that Frame set with the three menu labels.
            splash.Margins = Labels(splash.transform, "Menu_Play", "Menu_Settings", "Menu_Quests");
            var pokemonButton = Add<PokemonButton>(Node("PokemonButton", splash.transform));
            pokemonButton.gameObject.AddComponent<Button>();
            var shopButton = Add<PokemonShopButton>(Node("PokemonShopButton", splash.transform));
            Add<ImageAnimation>(shopButton.gameObject).Sprites = Sprites("OpenChest", 3);
            shopButton.gameObject.AddComponent<Button>();
            var giftButton = Add<GiftButton>(Node("GiftButton", splash.transform));
            giftButton.gameObject.AddComponent<Button>();
            giftButton.GiftsImage = Sprites("GiftButton", 4);
            Add<HeartBar>(Node("HeartBar", splash.transform));
            Add<QuestControl>(Node("QuestControl", splash.transform));

            var levels = Frame<LevelsFrame>(t, "LevelsFrame", "ExitButton", "MenuButton", "PlayButton", "RightButton", "LeftButton", "BackButton");
            levels.Margins = Labels(levels.transform, "Menu_Play", "Menu_Levels");
            var combo = Node("ComboBox", levels.transform);
            // Sixteen level tiles, Level0 to Level15, under "ComboBox". Each has a clickable
            // LevelControl and its own three star images.
            for (int i = 0; i < 16; i++)
            {
                var tile = Node("Level" + i, combo.transform);
                var control = Add<LevelControl>(tile);
                var button = tile.AddComponent<Button>();
                button.onClick.AddPersistentListener(control.OnItemClick);
                Images("Stars", tile.transform, 3);
            }
            levels.HiddenPokemon = Add<HiddenPokemonControl>(Node("HiddenPokemon", levels.transform));
            var hiddenButton = Button("HiddenPokemonButton", levels.HiddenPokemon.transform);
            hiddenButton.gameObject.AddComponent<Image>();
            hiddenButton.gameObject.AddComponent<ParticleSystem>();
            // Set here because Wire creates a new named Material for a Material field only when
            // the field is still empty.
            levels.HiddenPokemon.OpenPokemonMaterial = new Material();
            var chest = Button("ChestBtn", levels.HiddenPokemon.transform);
            chest.gameObject.AddComponent<Image>();
            var chestAnimation = Add<ImageAnimation>(chest.gameObject);
            chestAnimation.Img = chest.GetComponent<Image>();
            chestAnimation.Sprites = Sprites("SilverChest", 3);
            Node("StarsCountText", levels.HiddenPokemon.transform).AddComponent<Animator>();
            // The warning frame is nested inside the levels screen and starts hidden, so it
            // appears over the screen without replacing it.
            levels.LevelBlockWarningFrame = Frame<LevelBlockWarningFrame>(levels.transform, "LevelBlockWarningFrame", "UnblockButton", "BackButton");
            levels.LevelBlockWarningFrame.gameObject.SetActive(false);
            // The connecting dots sit inside the connection panel that hides them once connected.
            levels.LevelBlockWarningFrame.ConnFrame = Node("ConnFrame", levels.LevelBlockWarningFrame.transform, false);
            levels.LevelBlockWarningFrame.ConnectionText = Text("ConnectionText", levels.LevelBlockWarningFrame.ConnFrame.transform);
            var stars = Add<StarsChestControl>(Node("StarsChest", levels.transform));
            stars.gameObject.AddComponent<Button>();
            Add<ImageAnimation>(stars.gameObject).Sprites = Sprites("MagicChest", 3);
            Add<ChangeValueControl>(stars.gameObject);
            Node("Img", stars.transform).AddComponent<Animator>();

            // Its "PointBar" child, created a few lines below, is the one BuildField later hands
            // to the ball container.
            var game = Frame<GameFrame>(t, "GameFrame", "MenuButton", "CancelBombButton");
            var boom = Button("BoomButton", game.transform);
            Add<BoomButton>(boom.gameObject);
            // The click goes to the BoomButton script on the same object. The button starts
            // inactive.
            boom.onClick.AddPersistentListener(boom.GetComponent<BoomButton>().OnBoomClick);
            Text("Text", boom.transform);
            boom.gameObject.SetActive(false);
            var animation = Add<ButtonAnimation>(Node("ButtonController", game.transform));
            game.ButtonController = animation;
            // Animation speed for the booster buttons.
            animation.Speed = 1000;
            animation.PoseTo = Child("PoseTo", animation.transform, 0, 0);
            animation.Buttons = new BombButton[3];
            animation.PosesFrom = new Transform[3];
            var boosters = new[] { SpecState.Bomb, SpecState.Electro, SpecState.Multy };
            for (int i = 0; i < 3; i++)
            {
                // The button name comes from the enum value: SpecState.Bomb gives "BombButton",
                // and likewise "ElectroButton" and "MultyButton".
                var booster = Button(boosters[i] + "Button", animation.transform);
                var bomb = Add<BombButton>(booster.gameObject);
                bomb.Type = boosters[i];
                booster.onClick.AddPersistentListener(bomb.OnBombClick);
                animation.Buttons[i] = bomb;
                // Start points for the three boosters at x -100, 0 and 100, all at y -400.
                animation.PosesFrom[i] = Child("PoseFrom" + i, animation.transform, -100 + i * 100, -400);
            }
            // The point bar gets three star images under a "Stars" group.
            Images("Stars", Add<PointBar>(Node("PointBar", game.transform)).transform, 3);
            var comboText = Node("Menu_Combo", game.transform);
            comboText.AddComponent<TextMeshProUGUI>();
            comboText.AddComponent<Animation>();
            comboText.AddComponent<CameraShake>();
            Add<ComboBehaviour>(comboText);
            // The fader is placed under the UI root, outside every screen, so it stays active
            // whichever screen is showing.
            var fade = Add<FadeAnimation>(Node("FadeAnimation", ui.transform));
            fade.easyFader = Add<EASYFader>(Node("FadeOut", fade.transform));
            fade.easyFaderIn = Add<EASYFader>(Node("FadeIn", fade.transform));

            var win = Frame<WinFrame>(t, "WinFrame", "QuestButton", "MenuButton", "LevelsButton");
            win.StarsEffect = Add<StarsBlinkEffect>(Node("StarsEffect", win.transform));
            // RefreshColorsFrame is also in RuntimeFields. Wire would skip it anyway, so setting
            // it here is what gives it a value.
            win.StarsEffect.RefreshColorsFrame = win;
            win.StarsEffect.StarsCollection = Images("Stars", win.StarsEffect.transform, 3);

            var lose = Frame<LoseFrame>(t, "LoseFrame", "QuestButton", "ExitButton", "MenuButton", "FreeHeartButton", "ReplayButton");
            // The "FreeHeartButton" lookup succeeds because Frame created a child of that name
            // from the buttons list.
            lose.ShowVideoButton = lose.transform.Find("FreeHeartButton").gameObject;
            Text("LevelText", lose.transform);
            var loseShop = Add<PokemonShopButton>(Node("ShopButton", lose.transform));
            Add<ImageAnimation>(loseShop.gameObject).Sprites = Sprites("OpenChest", 3);
            loseShop.gameObject.AddComponent<Button>();

            var settings = Frame<SettingsFrame>(t, "SettingsFrame", "PolicyButton", "TicketsButton", "MenuButton", "LeaderboardButton", "CloudButton", "LangButton", "LeftButton", "RightButton", "BackButton");
            var sound = Slider("SoundSlider", settings.transform);
            sound.onValueChanged.AddPersistentListener(settings.OnSoundValueChanged);
            var music = Slider("MusicSlider", settings.transform);
            music.onValueChanged.AddPersistentListener(settings.OnMusicValueChanged);
            Text("LangDescription", settings.transform);

            var language = Frame<LanguageFrame>(t, "LanguageFrame", "BackButton");
            // One language button per LanguageCode value, named and labelled with the value's
            // name. Each LangButton is told its code and hooked to its click handler.
            foreach (LanguageCode code in Enum.GetValues(typeof(LanguageCode)))
            {
                var langButton = Button(code.ToString(), language.transform);
                var lang = Add<LangButton>(langButton.gameObject);
                lang.Lang = code;
                langButton.onClick.AddPersistentListener(lang.OnLanguageClick);
                Image("ButtonImage", langButton.transform);
                Text("Text", langButton.transform).text = code.ToString();
            }

            var policy = Frame<PolicyFrame>(t, "PolicyFrame", "AcceptButton", "DeclineButton", "BackButton");
            var policyText = Text("PolicyText", policy.transform);
            policyText.text = "By playing you accept the <link=\"https://example.org/privacy\">privacy policy</link>.";
            ((RectTransform)policyText.transform).sizeDelta = new Vector2(400, 200);
            Add<HttpLinkControl>(policyText.gameObject);

            var change = Frame<ChangeStateFrame>(t, "ChangeStateFrame", "UpgradeButton", "BackButton");
            Node("InputField", change.transform).AddComponent<InputField>();

            var quests = Frame<QuestsFrame>(t, "QuestsFrame", "LeaderboardButton", "BackButton");
            var scrollView = Node("ScrollView", quests.transform);
            quests.Quests = Add<QuestContainer>(Node("Content", scrollView.transform));
            quests.Quests.ScrollView = (RectTransform)scrollView.transform;
            quests.Quests.ScrollBar = Node("ScrollBar", quests.transform).AddComponent<Scrollbar>();
            quests.Quests.TimerText = Text("TimerText", quests.transform);
            // This reads the QuestItem prefab stored by BuildPrefabs, which therefore has to run
            // before BuildFrames.
            quests.Quests.QuestItem = prefabs.GetPrefab(PrefabType.QuestItem);
            // The quests screen shares the QuestScore popup created in BuildPopups.
            quests.Score = system.QuestScore;

            var pokeballs = Frame<PokeballsFrame>(t, "PokeballsFrame", "MenuButton", "BackButton");
            var cards = Node("Cards", pokeballs.transform);
            // One card slot per creature type, both for found and for not-yet-found cards. The
            // count is taken from the enum's length.
            var creatures = Enum.GetValues(typeof(Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums.PokemonType)).Length;
            pokeballs.Pokemons = new PokemonControl[creatures];
            pokeballs.NotFoundedPokemons = new PokemonNotFoundedControl[creatures];
            for (int i = 0; i < creatures; i++)
            {
                pokeballs.Pokemons[i] = Card(Node("Pokemon" + i, cards.transform));
                pokeballs.NotFoundedPokemons[i] = Add<PokemonNotFoundedControl>(Node("NotFounded" + i, cards.transform));
            }

            var current = Frame<CurrentPokemonFrame>(t, "CurrentPokemonFrame", "ForceButton", "UpgradeButton", "BackButton");
            current.Pokemon = Card(Node("Pokemon", current.transform));
            // A forced upgrade fills the card's own puzzle bar.
            current.PuzzlesProgressBar = current.Pokemon.PuzzlesProgressBar;
            current.TokenControl = Add<CurrencyControl>(Node("TokenControl", current.transform));
            // A token counter's currency, as its inspector holds it; SetPokemon then shows the token it needs.
            current.TokenControl.Type = CurrencyType.Rune0;
            current.UpgradeParticles = new ParticleSystem[4];
            for (int i = 0; i < 4; i++)
                current.UpgradeParticles[i] = Node("UpgradeParticles" + i, current.transform).AddComponent<ParticleSystem>();
            // Both controls are added to buttons that Frame already created from the names passed
            // to it.
            current.ForceButton = Add<ButtonActivateControl>(current.transform.Find("ForceButton").gameObject);
            current.UpgradeButton = Add<ButtonActivateControl>(current.transform.Find("UpgradeButton").gameObject);

            var shop = Frame<ShopPokemonFrame>(t, "ShopPokemonFrame", "RefreshButton", "ShopButton", "MenuButton", "BackButton");
            // Both dialogs start inactive.
            shop.BuyFrame = Add<BuyControl>(Node("BuyFrame", shop.transform, false));
            shop.RefreshAction = Add<RefreshActionControl>(Node("RefreshAction", shop.transform, false));
            // The dialogs' size: a release outside a dialog closes it.
            ((RectTransform)shop.BuyFrame.transform).sizeDelta = new Vector2(400, 430);
            ((RectTransform)shop.RefreshAction.transform).sizeDelta = new Vector2(400, 300);
            shop.Content = Node("Content", shop.transform).transform as RectTransform;
            // The five shop sections are stacked 400 units apart, at y 0, -400, -800, -1200 and
            // -1600.
            shop.PokemonDealsContent = Section(shop.Content, "PokemonDeals", 0);
            shop.CristallsContent = Section(shop.Content, "Cristalls", -400);
            shop.BombsContent = Section(shop.Content, "Bombs", -800);
            shop.CoinsContent = Section(shop.Content, "Coins", -1200);
            shop.TokensContent = Section(shop.Content, "Tokens", -1600);

            var oldShop = Frame<ShopFrame>(t, "ShopFrame", "BackButton");
            // Six purchase buttons, each named by its PurchaseType. Each button has a label, a
            // "Sold" image and a handler that knows its type.
            foreach (var type in new[] { PurchaseType.freebombs, PurchaseType.disableads, PurchaseType.bombpack5, PurchaseType.bombpack10, PurchaseType.bombpack30, PurchaseType.bombpack60 })
            {
                var item = Button(type.ToString(), oldShop.transform);
                var shopItem = Add<ShopItemButton>(item.gameObject);
                shopItem.Type = type;
                item.onClick.AddPersistentListener(shopItem.OnButtonClick);
                Text("Text", item.transform);
                Image("Sold", item.transform);
            }

            var heartsLoss = Frame<HeartsLossFrame>(t, "HeartsLossFrame", "FreeHeartButton", "RestoreHealthButton", "ExitButton");
            // The connection panel starts inactive. Its text is a child, so it hides along with
            // the panel.
            heartsLoss.ConnFrame = Node("ConnFrame", heartsLoss.transform, false);
            heartsLoss.ConnectionText = Text("ConnectionText", heartsLoss.ConnFrame.transform);
            Frame<TutorFrame>(t, "TutorFrame", "NextButton");
        }

        /// <summary>A creature card with its puzzle bar and its four level tokens.</summary>
        private static PokemonControl Card(GameObject go)
        {
            // Builds a creature card: a PokemonControl, its puzzle bar, and a TokensControl with
            // four images, Tokens0 to Tokens3.
            var card = Add<PokemonControl>(go);
            card.PuzzlesProgressBar = Add<PuzzlesProgressBar>(Node("PuzzlesProgressBar", go.transform));
            card.TokensControl = Add<TokensControl>(Node("TokensControl", go.transform));
            Images("Tokens", card.TokensControl.transform, 4);
            return card;
        }

        /// <summary>
        /// Creates a shop section under content at a fixed vertical offset and returns its
        /// RectTransform, the component Node gives it.
        /// </summary>
        private static RectTransform Section(RectTransform content, string name, float y)
        {
            var section = Node(name, content);
            section.transform.localPosition = new Vector3(0, y, 0);
            return (RectTransform)section.transform;
        }

        /// <summary>
        /// Creates an inactive screen with a CanvasGroup and a script of type T. Buttons holds one
        /// button per name, in argument order. Margins is set to an empty array so that Wire, which
        /// skips non-null fields, leaves it alone unless the caller replaces it.
        /// </summary>
        private static T Frame<T>(Transform parent, string name, params string[] buttons) where T : FrameBase
        {
            var go = Node(name, parent, false);
            go.AddComponent<CanvasGroup>();
            var frame = Add<T>(go);
            frame.Buttons = new Button[buttons.Length];
            for (int i = 0; i < buttons.Length; i++)
                frame.Buttons[i] = Button(buttons[i], go.transform);
            frame.Margins = new TextMargin[0];
            return frame;
        }

        /// <summary>
        /// One TextMargin per key, on a node named after the key that also has TextMeshProUGUI
        /// text.
        /// </summary>
        private static TextMargin[] Labels(Transform parent, params string[] keys)
        {
            var labels = new TextMargin[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                var label = Node(keys[i], parent);
                label.AddComponent<TextMeshProUGUI>();
                labels[i] = Add<TextMargin>(label);
            }
            return labels;
        }

        private static void Currencies(Transform parent, params CurrencyType[] types)
        {
            foreach (var type in types)
            {
                // Each counter is named after its currency: Coins gives "CoinsControl". It is a
                // button with a value-change effect and a CurrencyControl set to that currency.
                var go = Node(type + "Control", parent);
                go.AddComponent<Button>();
                Add<ChangeValueControl>(go);
                Add<CurrencyControl>(go).Type = type;
            }
        }

        // ---------------------------------------------------------------- building blocks

        private static GameObject Node(string name, Transform parent, bool active = true)
        {
            // UI nodes get a RectTransform at creation. active = false lets callers create frames
            // and popups already hidden.
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// Creates a plain Transform node placed at local (x, y, 0), used for positions and for
        /// non-UI objects.
        /// </summary>
        private static Transform Child(string name, Transform parent, float x, float y)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go.transform;
        }

        /// <summary>
        /// Adds the component and records it in Scripts only if it is a game script, so engine
        /// components are never wired.
        /// </summary>
        private static T Add<T>(GameObject go) where T : Component
        {
            var component = go.AddComponent<T>();
            if (IsGameScript(typeof(T)))
                Scripts.Add((MonoBehaviour)(Component)component);
            return component;
        }

        /// <summary>
        /// Creates a UI button with an Image as its target graphic, so presses have something to
        /// tint.
        /// </summary>
        private static Button Button(string name, Transform parent)
        {
            var go = Node(name, parent);
            go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            button.targetGraphic = go.GetComponent<Image>();
            return button;
        }

        private static TextMeshProUGUI Text(string name, Transform parent)
        {
            return Node(name, parent).AddComponent<TextMeshProUGUI>();
        }

        private static Image Image(string name, Transform parent)
        {
            return Node(name, parent).AddComponent<Image>();
        }

        /// <summary>
        /// Reuses an existing group of this name under parent if there is one, otherwise creates
        /// it. Images("Stars", tile, 3) yields Stars/Stars0, Stars1 and Stars2. A second call for
        /// the same name adds more images to the same group.
        /// </summary>
        private static Image[] Images(string name, Transform parent, int count)
        {
            var group = parent.Find(name) != null ? parent.Find(name).gameObject : Node(name, parent);
            var images = new Image[count];
            for (int i = 0; i < count; i++)
                images[i] = Image(name + i, group.transform);
            return images;
        }

        private static Slider Slider(string name, Transform parent)
        {
            var slider = Node(name, parent).AddComponent<Slider>();
            Image("FillImage", slider.transform);
            return slider;
        }

        /// <summary>
        /// Creates count new sprites named by suffix: Sprites("Gift", 3) gives Gift0, Gift1 and
        /// Gift2.
        /// </summary>
        private static Sprite[] Sprites(string name, int count)
        {
            var sprites = new Sprite[count];
            for (int i = 0; i < count; i++)
                sprites[i] = new Sprite { name = name + i };
            return sprites;
        }

        /// <summary>
        /// Sets a field by name, public or not, on the target's own runtime type. A wrong name
        /// makes GetField return null, and SetValue then throws.
        /// </summary>
        private static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        // ---------------------------------------------------------------- the editor's wiring

        /// <summary>
        /// Fills what a scene's inspector would hold for a script: a [Mapping("path")] field gets
        /// the object at that path ("." is the script's own object), created if missing; an empty
        /// UI field without a path gets a child named after the field. Arrays along a mapped path
        /// take the components of that object's children. Fields set by the builder stay as they are.
        /// </summary>
        private static void Wire(MonoBehaviour script)
        {
            // Walks from the script's own class up through its bases, stopping before
            // MonoBehaviour. DeclaredOnly makes sure each level's fields are visited once.
            for (var type = script.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only serialized fields are considered: public ones or those marked
                    // [SerializeField].
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                    // Runtime-only names and fields the builder or an earlier Wire already filled
                    // are left as they are.
                    if (RuntimeFields.Contains(field.Name) || field.GetValue(script) != null) continue;
                    var mapping = field.GetCustomAttribute<MappingAttribute>();
                    // Without a mapping path, the child is named after the field with leading
                    // underscores removed and the first letter raised: "_leftWall" becomes
                    // "LeftWall".
                    var path = mapping == null || string.IsNullOrEmpty(mapping.Path) ? FieldName(field.Name) : mapping.Path;
                    var fieldType = field.FieldType;
                    // Arrays are filled only for mapped paths other than ".". Any other array gets
                    // an empty array, which also stops a later Wire from filling it.
                    if (fieldType.IsArray)
                    {
                        var elementType = fieldType.GetElementType();
                        var holder = mapping != null && path != "." ? script.transform.Find(path) : null;
                        var found = new List<object>();
                        if (holder != null)
                            foreach (Transform child in holder)
                                found.AddRange(Components(child.gameObject, elementType));
                        // The holder's own matching components come after its children's. Element
                        // types that are not components match nothing, since only components are
                        // enumerated.
                        if (holder != null && typeof(Component).IsAssignableFrom(elementType))
                            found.AddRange(Components(holder.gameObject, elementType));
                        var array = Array.CreateInstance(elementType, found.Count);
                        for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
                        field.SetValue(script, array);
                        continue;
                    }
                    // Plain C# types and abstract types are left for the game to handle.
                    if (!typeof(UnityEngine.Object).IsAssignableFrom(fieldType) || fieldType.IsAbstract) continue;
                    // An unmapped field typed as another game script stays null, so scripts are
                    // created only where a mapping asks for them.
                    if (IsGameScript(fieldType) && mapping == null) continue;
                    field.SetValue(script, Resolve(script.transform, path, fieldType, field.Name));
                }
            }
        }

        /// <summary>The game's own scripts: those in its Assets namespaces, and the few global ones.</summary>
        private static bool IsGameScript(Type type)
        {
            // Only MonoBehaviours count. Engine and TextMeshPro components are excluded because
            // their namespaces do not start with "Assets".
            if (!typeof(MonoBehaviour).IsAssignableFrom(type)) return false;
            // A global-namespace script counts unless it is EASYFader. Any namespace beginning
            // with "Assets" counts as well.
            return type.Namespace == null ? type != typeof(EASYFader) : type.Namespace.StartsWith("Assets");
        }

        /// <summary>
        /// Removes leading underscores and upper-cases the first remaining letter. The name must
        /// keep at least one character after trimming.
        /// </summary>
        private static string FieldName(string name)
        {
            name = name.TrimStart('_');
            return char.ToUpper(name[0]) + name.Substring(1);
        }

        /// <summary>
        /// Yields each component on the object that is an instance of type, including subclasses,
        /// in GetComponents order.
        /// </summary>
        private static IEnumerable<object> Components(GameObject go, Type type)
        {
            foreach (var component in go.GetComponents<Component>())
                if (type.IsInstanceOfType(component)) yield return component;
        }

        /// <summary>
        /// Resolves a mapped or named field to an object under from. Sprite and Material fields get
        /// a new asset named after the field without touching the hierarchy.
        /// </summary>
        private static object Resolve(Transform from, string path, Type type, string name)
        {
            if (type == typeof(Sprite)) return new Sprite { name = name };
            if (type == typeof(Material)) return new Material { name = name };
            // "." means the script's own object. Any other path is looked up relative to it.
            var target = path == "." ? from : from.Find(path);
            if (target == null)
            {
                var parent = from;
                // A missing path is built one segment at a time, reusing segments that exist. For
                // "Panel/Title" with only Panel present, Title is created under Panel.
                foreach (var part in path.Split('/'))
                {
                    var next = parent.Find(part);
                    parent = next != null ? next : Node(part, parent).transform;
                }
                target = parent;
            }
            if (type == typeof(GameObject)) return target.gameObject;
            if (type == typeof(Transform)) return target;
            // A RectTransform field gets a RectTransform component from the target object.
            if (type == typeof(RectTransform)) return target.gameObject.AddComponent(typeof(RectTransform));
            // An existing component of the requested type, or a subclass of it, is reused rather
            // than duplicated.
            var existing = target.GetComponent<Component>() == null ? null : FirstOf(target.gameObject, type);
            if (existing != null) return existing;
            var added = target.gameObject.AddComponent(type);
            if (IsGameScript(type))
            {
                // A newly added game script is recorded and wired straight away, depth-first, so
                // its own fields are filled before this field is assigned.
                Scripts.Add((MonoBehaviour)added);
                Wire((MonoBehaviour)added);
            }
            return added;
        }

        /// <summary>
        /// Returns the first component on the object that is an instance of type, or null when none
        /// matches.
        /// </summary>
        private static Component FirstOf(GameObject go, Type type)
        {
            foreach (var component in go.GetComponents<Component>())
                if (type.IsInstanceOfType(component)) return component;
            return null;
        }
    }
}

/*
 * Builds the game scene in code and sets the references its scripts read. Build wraps Make between
 * PlayerLoop.BeginLoading and EndLoading, and Make creates the GameManager, SDK and camera
 * objects, the world root and the canvas, then runs the Make steps. Private fields carry shared
 * objects from step to step, so the order matters: MakeDialogs needs the rewards MakeMain made and
 * the apple label from MakeTopBar. Panels and Modals are filled last, in MakeDialogs, and Player
 * reads them to list the screen and to limit taps. Helpers called without a receiver, such as
 * Label, Btn and Many, come from SceneKit through the static using.
 */
using System.Collections.Generic;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using static KnifeGo.Example.SceneKit;

namespace KnifeGo.Example
{
    /// <summary>
    /// The game's scene, built in code as the editor scene would hold it: the GameManager and SDK
    /// objects, the world (backgrounds, target, knife spawn, libraries, effects) and the canvas
    /// with the panels and dialogs, every inspector slot the scripts read set, every button wired.
    /// </summary>
    public sealed class Scene
    {
        /// <summary>
        /// The GameManager component; most references built below are handed to it, and Player
        /// reads its clsCircleSpin to describe the target.
        /// </summary>
        public GameManager Game;
        /// <summary>
        /// The SDKMgr on the SDK object. MakeSdk adds the service components beside it, and the
        /// purchase events and some buttons name their handlers on it.
        /// </summary>
        public SDKMgr Sdk;
        /// <summary>
        /// Root of the UI. Player searches it for texts, pictures and buttons when it lists the
        /// screen.
        /// </summary>
        public Transform Canvas => canvas;
        /// <summary>The panels and dialogs, in the order the screen lists them.</summary>
        public readonly List<GameObject> Panels = new List<GameObject>();
        /// <summary>The canvas that cover the screen: while one is up, only its own buttons can be tapped.</summary>
        public readonly List<GameObject> Modals = new List<GameObject>();

        /// <summary>
        /// UIManager on the GameManager object. It receives the panel list, the backgrounds and the
        /// target root, and most navigation buttons name their handlers on it.
        /// </summary>
        UIManager ui;
        /// <summary>
        /// The UI root, also handed to UIGame as clsCanvas.
        /// </summary>
        Transform canvas;
        /// <summary>
        /// Root of the game world; backgrounds, target, libraries and effects hang under it.
        /// </summary>
        Transform world;

        // shared objects that several scripts point at
        UIMain main;
        /// <summary>
        /// Each panel is kept in a field because other steps point at it after its own Make method
        /// has run; for example, MakeSdk hands main to IAPMgr and leaderboard gets its Google Play
        /// component there.
        /// </summary>
        UIGame game;
        UIConfig config;
        UIShop shop;
        UILeaderboard leaderboard;
        UIPlayLost playLost;
        UIChallengesSel challengesSel;
        UIChallengesLost challengesLost;
        UIChallengesVictory challengesVictory;
        /// <summary>
        /// Made in MakeDialogs and shared by both timed rewards and the SDK manager, so MakeSdk has
        /// to run after MakeDialogs.
        /// </summary>
        UIReward reward;
        UIVIP vip;
        /// <summary>
        /// Made by MakeBossDefeated, which MakeDialogs calls before filling Panels and Modals,
        /// because both lists include it.
        /// </summary>
        UIBossDefeated bossDefeated;
        /// <summary>
        /// Made in MakeWorld and later handed to the settings panel and to GameManager.
        /// </summary>
        BgCommon bgCommon;
        CircleSpin circle;
        /// <summary>
        /// Shared by GameManager and FXManager, so both use the same spawn transform.
        /// </summary>
        Transform knifeSpawn;
        /// <summary>
        /// Made at the start of MakePanels because UIGame takes its RectTransform and
        /// UIBossDefeated takes the object.
        /// </summary>
        GameObject handDir;
        /// <summary>
        /// The top bar's apple label. The GotApples dialog aims its flying apples at this
        /// transform, so MakeTopBar has to run before MakeDialogs.
        /// </summary>
        Text apples;

        /// <summary>
        /// Make runs entirely between the two PlayerLoop loading calls. Player.Launch then runs the
        /// first frame on the returned scene. Each call adds a fresh GameManager object.
        /// </summary>
        public static Scene Build()
        {
            var s = new Scene();
            PlayerLoop.BeginLoading();
            s.Make();
            PlayerLoop.EndLoading();
            return s;
        }

        /// <summary>
        /// Creates the root objects first because every later step uses Game, ui, Sdk, world or
        /// canvas. GameManager, UIManager, WeaponGetManager, DBTabs and SkillManager share one
        /// GameObject, so later steps can reach SkillManager and WeaponGetManager through
        /// Game.GetComponent.
        /// </summary>
        void Make()
        {
            var gmObj = new GameObject("GameManager");
            Game = gmObj.AddComponent<GameManager>();
            ui = gmObj.AddComponent<UIManager>();
            gmObj.AddComponent<WeaponGetManager>();
            gmObj.AddComponent<DBTabs>();
            gmObj.AddComponent<SkillManager>();
            // Background music source; its clip is set to loop.
            Game.clsAudioSource = gmObj.AddComponent<AudioSource>();
            Game.clsAudioSource.clip = Clip("bgm_xmas", 60f);
            Game.clsAudioSource.loop = true;

            var sdkObj = new GameObject("SDK");
            Sdk = sdkObj.AddComponent<SDKMgr>();

            // Tagged MainCamera so Camera.main returns it. At z of -10 it looks toward the world
            // at z 0, and an orthographic size of 6.4 is half the view height, so 12.8 units are
            // seen from top to bottom.
            var camObj = new GameObject("Main Camera");
            camObj.tag = "MainCamera";
            camObj.transform.position = new Vector3(0, 0, -10);
            camObj.AddComponent<Camera>().orthographicSize = 6.4f;
            // ShakeCamera sits on the camera object itself, so GameManager shakes this camera.
            Game.clsShakeCamera = camObj.AddComponent<ShakeCamera>();

            world = new GameObject("GameScene").transform;
            canvas = new GameObject("Canvas").AddComponent<RectTransform>();
            canvas.gameObject.AddComponent<Canvas>();

            // Order of steps: the world comes before the panels because the settings panel takes
            // bgCommon. The panels come before the dialogs because the dialogs use main, game and
            // the time rewards. The SDK step comes after the dialogs because it takes reward,
            // config and leaderboard. GameManager's remaining slots come last.
            MakeTopBar();
            MakeWorld();
            MakePanels();
            MakeDialogs();
            MakeSdk();
            MakeGameManager();
        }

        // ---------------------------------------------------------------- the canvas's top bar
        void MakeTopBar()
        {
            // The top bar under the canvas holds the apple count and the coins.
            var top = Go("TopBar", canvas).transform;
            At(top.gameObject, 300, 600);
            apples = Label("Apples", top, "0");
            Game.clsTxtTomato = apples.gameObject.AddComponent<SlidingNumber>();
            Game.clsTopConis = Add<TopConis>("Coins", top);
            // Going by the calls to Anim, the first name after the animator is the starting state
            // and the rest come in trigger and state pairs; here Idle is the start, and AddSml and
            // AddBig each pair with themselves.
            Game.clsTopConis.aniCoins = Anim(Game.clsTopConis.gameObject.AddComponent<Animator>(), "Idle", "AddSml", "AddSml", "AddBig", "AddBig");
        }

        // ---------------------------------------------------------------- the world
        void MakeWorld()
        {
            // The world root becomes GameManager's objGameScene.
            Game.objGameScene = world.gameObject;

            var bgs = Go("Backgrounds", world).transform;
            var castle = Add<BgCastle>("BgCastle", bgs, false);
            var kitchen = Add<BgKitchen>("BgKitchen", bgs, false);
            // The kitchen's two pans are kinematic, so physics forces do not move them; only code
            // does.
            kitchen.lstRig2Ds = Many(2, i =>
            {
                var rb = Add<Rigidbody2D>("Pan" + i, kitchen.transform);
                rb.bodyType = RigidbodyType2D.Kinematic;
                return rb;
            });
            var sea = Add<BgSea>("BgSea", bgs, false);
            // Three sea-grass animators. Each starts at Idle and has seven RunAni/Ani pairs,
            // numbered 0 to 6.
            sea.lstAnis = Many(3, i => Anim(Add<Animator>("SeaGrass" + i, sea.transform), "Idle",
                "RunAni0", "Ani0", "RunAni1", "Ani1", "RunAni2", "Ani2", "RunAni3", "Ani3", "RunAni4", "Ani4", "RunAni5", "Ani5", "RunAni6", "Ani6"));
            var forest = Add<BgSilentForest>("BgSilentForest", bgs, false);
            bgCommon = Add<BgCommon>("BgCommon", bgs, false);
            // Sixteen sprites, bg_0 to bg_15, for the common background; the settings panel's
            // Background button works on this same BgCommon.
            bgCommon.lstSprite = Many(16, i => Art("bg_" + i));
            bgCommon.clsSprite = bgCommon.gameObject.AddComponent<SpriteRenderer>();
            bgCommon.objFxXmas = Go("FxXmas", bgCommon.transform, false);
            // UIManager's backgrounds in a fixed order: castle, kitchen, sea, forest, with
            // bgCommon last.
            ui.lstGameBks = new List<BgBase> { castle, kitchen, sea, forest, bgCommon };

            // the target and the knife spawn
            var tk = Go("TargetAndKnife", world, false);
            // Player.Screen prints the target line only while this object is active in the
            // hierarchy.
            ui.TargetAndKnife = tk;
            var target = Go("Target", tk.transform);
            // Circle carries CircleSpin, CircleRun and the hit sound. Its collider radius of 1.4
            // equals the 1.4 passed with FirstPos below.
            var circleObj = Go("Circle", target.transform);
            circleObj.AddComponent<SpriteRenderer>();
            circleObj.AddComponent<CircleCollider2D>().radius = 1.4f;
            circleObj.AddComponent<HitSndCol>();
            // This one Animator is handed to both CircleSpin and GameManager further down. It
            // starts at Idle and pairs OnEnter/Enter, OnReady/Ready and OnShake/Shake.
            var aniCircle = Anim(circleObj.AddComponent<Animator>(), "Idle", "OnEnter", "Enter", "OnReady", "Ready", "OnShake", "Shake");
            circleObj.AddComponent<CircleRun>();
            circle = circleObj.AddComponent<CircleSpin>();
            circle.aniCircle = aniCircle;
            // Knives and Apples are the containers where Player.Target counts Knife and HinderBase
            // components. Knives is also GameManager's transKnivesOnTarget.
            circle.transKnives = Go("Knives", circleObj.transform).transform;
            circle.transApples = Go("Apples", circleObj.transform).transform;
            circle.transRandomPoints = Go("RandomPoints", circleObj.transform).transform;
            // FirstPos is a child of RandomPoints, alongside the RandomPosNum setting.
            circle.transFirstPos = At(Go("FirstPos", circle.transRandomPoints), 0, 1.4f).transform;
            circle.RandomPosNum = 36;
            circle.transCrack = Go("Crack", circleObj.transform).transform;
            circle.parCircle = Add<ParticleSystem>("CircleParticles", circleObj.transform);
            // The crack prefab is made from an object with no parent, unlike the Crack child
            // above. It carries three crack sprites and two last ones.
            var crack = Go("Crack", null);
            crack.AddComponent<SpriteRenderer>();
            var crk = crack.AddComponent<Crack>();
            crk.lstCrack = Many(3, i => Art("crack_" + i));
            crk.lstLastCrack = Many(2, i => Art("crack_last_" + i));
            circle.preCrack = Prefab(crack);
            // The explosion prefab is likewise a parentless object with a single sprite.
            var explosion = Go("Explosion", null);
            explosion.AddComponent<SpriteRenderer>().sprite = Art("explosion");
            circle.preExplosion = Prefab(explosion);
            circle.cDefaultKilledColor = Rgb(0.6f, 0.4f, 0.2f);
            circle.matNormal = new Material { name = "target" };
            // Four normal sprites and four textures, named target_0 to target_3, so the same index
            // names a matching pair.
            circle.lstSptNormals = Many(4, i => Art("target_" + i));
            circle.lstTextureNormals = Many(4, i => new Texture2D(1, 1) { name = "target_" + i });
            var bosses = Go("Bosses", circleObj.transform).transform;
            // Fifteen boss avatars, Boss0 to Boss14, each with four body parts. Player.Target
            // names the first avatar active in itself whenever the circle's own SpriteRenderer is
            // off.
            circle.lstBossAvatars = Many(15, i =>
            {
                var avatar = Add<BossAvatar>("Boss" + i, bosses, false);
                avatar.lstBodyParts = Many(4, p => Add<SpriteRenderer>("Part" + p, avatar.transform));
                return avatar;
            });
            // Four piece particle systems for the circle breaking apart.
            circle.Explode = Many(4, i => Add<ParticleSystem>("Piece" + i, circleObj.transform));
            // The Circle layer separates the target from the Knife, Hinder and Skill layers given
            // below.
            Layer(circleObj, "Circle");

            // the bump skill, over the top of the target
            var bump = At(Go("Bump", target.transform), 0, 1.6f);
            // The bump's polygon collider starts disabled.
            var bumpCol = bump.AddComponent<PolygonCollider2D>();
            bumpCol.points = Box(0, 0, 0.5f, 0.5f);
            bumpCol.enabled = false;
            // The kinematic body lets the bump's collider take part in contacts without gravity or
            // forces moving it.
            bump.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            var bumpSkill = bump.AddComponent<Bump>();
            bumpSkill.nID = 0;
            // The Skill layer is shared with the grenade explosions made below.
            Layer(bump, "Skill");
            // Bump, with id 0, is the SkillManager's only skill. GetComponent finds SkillManager
            // because Make added it to the GameManager object.
            Game.GetComponent<SkillManager>().lstSkills = new List<SkillBase> { bumpSkill };

            // The knife spawn sits under TargetAndKnife, beside the target, and FXManager gets the
            // same transform.
            knifeSpawn = At(Go("KnifeSpawn", tk.transform), 0, -5f).transform;

            // CurKnife lives in the world, and its SpriteRenderer is the only entry of
            // lstSptCurKnives. The UI copies of the current knife go in lstImgCurKnives.
            ui.CurKnife = At(Go("CurKnife", world, false), 0, 1f);
            Game.lstSptCurKnives = new List<SpriteRenderer> { ui.CurKnife.AddComponent<SpriteRenderer>() };

            // GameManager gets references to the same Animator and transforms the target uses, so
            // changes made through either side show on the one target.
            Game.aniCircle = aniCircle;
            Game.transKnifeSpawn = knifeSpawn;
            Game.transKnivesOnTarget = circle.transKnives;
            Game.clsCircleSpin = circle;
            // Four world particle systems: fragment, knife, poison and splash.
            Game.parFragment = Add<ParticleSystem>("Fragment", world);
            Game.parKnife8 = Add<ParticleSystem>("Knife8", world);
            Game.parPoison = Add<ParticleSystem>("Poison", world);
            Game.parSplash = Add<ParticleSystem>("Splash", world);
            Game.transCoins = Go("Coins", world).transform;
            // Coins go under the Coins container and fly toward CoinTarget.
            Game.transCoinTarget = At(Go("CoinTarget", world), 2.6f, 6f).transform;
            // Two coin prefabs, with a CoinValue of 1 and 5.
            Game.preCoin3D = Prefab(Coin("Coin3D", 1));
            Game.preCoin3D_1 = Prefab(Coin("Coin3D_1", 5));

            // effects
            var flash = Go("BkFlash", world, false);
            // The flash fades white from alpha 0.6 to 0 and has a black start at alpha 0.6.
            flash.AddComponent<SpriteRenderer>();
            var bk = flash.AddComponent<BkFlash>();
            bk.colorStart = Rgb(1, 1, 1, 0.6f);
            bk.colorEnd = Rgb(1, 1, 1, 0);
            bk.colorDarkStart = Rgb(0, 0, 0, 0.6f);
            bk.clsLightning = Add<LineRenderer>("Lightning", flash.transform);
            // Three default gradients for the lightning.
            bk.lstLightningColor = Many(3, i => new Gradient());
            Game.clsBkFlash = bk;

            // FXManager sits in the world and shares the knife spawn.
            var fx = Add<FXManager>("FXManager", world);
            // Three time scales and three mask colours. The first mask colour is fully
            // transparent, and the hot and cold masks below each have a deeper variant.
            fx.lstTimeScales = new List<float> { 1f, 0.6f, 0.4f };
            fx.lstSptBkColorMask = new List<Color> { Rgb(0, 0, 0, 0), Rgb(1, 0.5f, 0, 0.2f), Rgb(1, 0.3f, 0, 0.3f) };
            fx.sptBkColorMaskDeep_Hot = Rgb(1, 0.3f, 0, 0.5f);
            fx.sptBkColorMask_Cold = Rgb(0.5f, 0.8f, 1, 0.2f);
            fx.sptBkColorMaskDeep_Cold = Rgb(0.5f, 0.8f, 1, 0.5f);
            fx.sptBkColorMask = Add<SpriteRenderer>("ColorMask", fx.transform);
            fx.transKnifeSpawn = knifeSpawn;
            fx.objFXSnow = Go("Snow", fx.transform, false);
            // The KnifeFX prefab: an animator starting at Idle with TimeScale and Ring, and Ring,
            // Last and Tail parts.
            var knifeFx = Go("KnifeFX", null);
            Anim(knifeFx.AddComponent<Animator>(), "Idle", "TimeScale", "Ring");
            var kfx = knifeFx.AddComponent<KnifeFX>();
            kfx.objRing = Go("Ring", knifeFx.transform, false);
            kfx.objLast = Go("Last", knifeFx.transform, false);
            kfx.objTail = Go("Tail", knifeFx.transform, false);
            fx.preKnifeFX = Prefab(knifeFx);
            Game.clsFXManager = fx;

            // the boss entrance volley
            var emit = Go("EmitKnives", world);
            // The volley animator starts at Idle and pairs OnAniIn/In and OnAniOut/Out, the same
            // set UIBossDefeated uses.
            Anim(emit.AddComponent<Animator>(), "Idle", "OnAniIn", "In", "OnAniOut", "Out");
            var ek = emit.AddComponent<EmitKnives>();
            // The flying knife uses a 3D Rigidbody and a MeshRenderer, unlike the 2D knives in the
            // library.
            var flyKnife = Go("FlyKnife", null);
            flyKnife.AddComponent<Rigidbody>();
            var fk = flyKnife.AddComponent<KnifeFly>();
            fk.comMR = flyKnife.AddComponent<MeshRenderer>();
            ek.preKnife = Prefab(flyKnife);
            // The volley source is given (0, 9, -5) and its target (0, 0, 0). The cracks go under
            // Cracks, and the force is 2000.
            ek.comSource = At(Go("Source", emit.transform), 0, 9f, -5f).transform;
            ek.comTarget = At(Go("Target", emit.transform), 0, 0f, 0f).transform;
            // The glass crack prefab fades out through SRFadeOut.
            var glassCrack = Go("GlassCrack", null);
            glassCrack.AddComponent<SpriteRenderer>().sprite = Art("glass_crack");
            glassCrack.AddComponent<SRFadeOut>();
            ek.preCrack = Prefab(glassCrack);
            ek.comCracks = Go("Cracks", emit.transform).transform;
            ek.fForce = 2000f;
            Game.clsEmitKnives = ek;

            // the knife and hinder libraries
            var knifeLib = Add<KnifeLib>("KnifeLib", world);
            // One knife prefab for each id in knives.json, in file order; Select passes each id to
            // the Knife method.
            knifeLib.lstPreClsKnives = TableKnifeIds().Select(Knife).ToList();
            Game.clsKnifeLib = knifeLib;

            var hinderLib = Add<HinderLib>("HinderLib", world);
            // Each hinder's id equals its list position, from apple at 0 to snow at 5.
            hinderLib.lstPreHinder = new List<HinderBase>
            {
                Hinder<HinderApple>(0, "apple"), Hinder<HinderPoison>(1, "poison"), Hinder<HinderTimerScale>(2, "timer"),
                Hinder<HinderCoin1>(3, "coin"), Hinder<HinderGrenade>(4, "grenade"), Hinder<HinderSnow>(5, "snow"),
            };
            // This cast depends on that order: lstPreHinder[4] has to be the HinderGrenade, or the
            // cast throws.
            var grenade = (HinderGrenade)hinderLib.lstPreHinder[4];
            // the blast: for half a second it reaches every knife in the target
            grenade.preExplosions = Many(2, i =>
            {
                // Each explosion has a 2.2 radius collider on the Skill layer and a kinematic
                // body.
                var e = Go("GrenadeExplosion" + i, null);
                e.AddComponent<SpriteRenderer>().sprite = Art("explosion_" + i);
                e.AddComponent<CircleCollider2D>().radius = 2.2f;
                e.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                // main is a copy of the MainModule struct, but its setters write through to the
                // particle system. This local also hides the main field inside the lambda. With
                // stopAction set to Destroy, the GameObject is removed once the system stops.
                var main = e.AddComponent<ParticleSystem>().main;
                main.playOnAwake = true;
                main.duration = 0.5f;
                main.stopAction = ParticleSystemStopAction.Destroy;
                Layer(e, "Skill");
                return Prefab(e);
            });
            // The hinder library reaches GameManager only after the grenade is fully set up.
            Game.clsHinderLib = hinderLib;
        }

        /// <summary>The knife ids of table knives.</summary>
        static IEnumerable<int> TableKnifeIds()
        {
            // Reads Resources.Root/DBTab/knives.json. Its root must be an array of objects, each
            // with an integer id; a missing file, a missing id or a non-integer id throws. ToList
            // runs inside the method because the using disposes the JsonDocument on return, and a
            // lazy Select would otherwise read it afterwards.
            string path = System.IO.Path.Combine(Resources.Root, "DBTab", "knives.json");
            using var doc = System.Text.Json.JsonDocument.Parse(System.IO.File.ReadAllText(path));
            return doc.RootElement.EnumerateArray().Select(e => e.GetProperty("id").GetInt32()).ToList();
        }

        /// <summary>
        /// A parentless coin object with the coin sprite and the given CoinValue; the caller turns
        /// it into a prefab.
        /// </summary>
        GameObject Coin(string name, int value)
        {
            var go = Go(name, null);
            go.AddComponent<SpriteRenderer>().sprite = Art("coin");
            go.AddComponent<Coin3D>().CoinValue = value;
            return go;
        }

        /// <summary>A knife prefab: its blade touches near its tip, its handle near its end.</summary>
        Knife Knife(int id)
        {
            // Both colliders sit on the one object, and the handle's starts disabled, so at first
            // only the blade collider is on. The object becomes a prefab, and its Knife component
            // is returned for KnifeLib.
            var go = Go("Knife_" + id, null);
            go.AddComponent<SpriteRenderer>().sprite = Art("knife_" + id);
            var k = go.AddComponent<Knife>();
            k.nID = id;
            k.bladeCol = go.AddComponent<PolygonCollider2D>();
            k.bladeCol.points = Box(0, 0.3f, 0.1f, 0.15f);
            k.handleCol = go.AddComponent<PolygonCollider2D>();
            k.handleCol.points = Box(0, -0.35f, 0.1f, 0.15f);
            k.handleCol.enabled = false;
            Layer(go, "Knife");
            Prefab(go);
            return k;
        }

        /// <summary>
        /// One hinder prefab of type T, with the given id, the art sprite, a 0.3 radius collider
        /// and the Hinder layer; the base type is returned so the library list can hold every kind.
        /// </summary>
        HinderBase Hinder<T>(int id, string art) where T : HinderBase
        {
            var go = Go("Hinder_" + art, null);
            go.AddComponent<SpriteRenderer>().sprite = Art(art);
            go.AddComponent<CircleCollider2D>().radius = 0.3f;
            var h = go.AddComponent<T>();
            h.nID = id;
            Layer(go, "Hinder");
            Prefab(go);
            return h;
        }

        // ---------------------------------------------------------------- the panels
        void MakePanels()
        {
            // Made before any panel because UIGame takes its RectTransform and UIBossDefeated
            // takes the object; GameManager keeps it as objHandDir.
            handDir = Go("HandDir", canvas, false);
            Game.objHandDir = handDir;

            MakeMain();
            MakeGame();
            MakePlayLost();
            MakeChallenges();
            MakeConfig();
            MakeShop();
            MakeLeaderboard();
            // UIManager's nine panels. Panels copies this order at the end of MakeDialogs, so the
            // screen lists these nine first.
            ui.lstUis = new List<AniUI> { main, game, playLost, challengesSel, challengesLost, challengesVictory, config, shop, leaderboard };
        }

        /// <summary>
        /// Every panel is a child of the canvas and is tagged with its AniUITag.
        /// </summary>
        T Panel<T>(string name, AniUI.AniUITag tag) where T : AniUI
        {
            var p = Add<T>(name, canvas, false);
            p.eAniUITag = tag;
            return p;
        }

        /// <summary>
        /// A UIGroup child, the wrapper used for each part of a panel.
        /// </summary>
        UIGroup Group(string name, Transform parent) => Add<UIGroup>(name, parent, false);

        void MakeMain()
        {
            // The main panel is also GameManager's objMainUI.
            main = Panel<UIMain>("Main", AniUI.AniUITag.MAIN);
            var m = main.transform;
            Game.objMainUI = main.gameObject;
            // Each group wraps one part of the main screen. The buttons inside name their handler
            // on main as a string, so the compiler does not check those names.
            main.clsLogo = Group("Logo", m);
            Picture("Title", main.clsLogo.transform, "logo");
            main.clsBtnChallenges = Group("ChallengesGroup", m);
            Btn("Challenges", main.clsBtnChallenges.transform, main, "OnBtnChallenges");
            main.clsBtnPlay = Group("PlayGroup", m);
            Btn("Play", main.clsBtnPlay.transform, main, "OnBtnPlay");
            main.clsBtnVip = Group("VIPGroup", m);
            Btn("VIP", main.clsBtnVip.transform, main, "ShowUIVIP");
            main.clsBottomBtns = Group("BottomButtons", m);
            var bottom = main.clsBottomBtns.transform;
            var shopBtn = Btn("Shop", bottom, main, "OnBtnShop");
            // The NEW tag hangs under the Shop button, so Player lists its text as part of that
            // button's row.
            main.objKnivesTag = Label("New", shopBtn.transform, "NEW", false).gameObject;
            Btn("Settings", bottom, main, "OnBtnConfig");
            Btn("Leaderboard", bottom, main, "OnBtnLeaderboard");
            // AdsForApples also passes 30, as the lose panel and the shop do for their own
            // AdsForApples buttons.
            var adsBtn = Btn("AdsForApples", bottom, main, "OnAdsBtnClick", 30);
            // The ads button's animator starts at BtnAds and pairs OnEnable/BtnAds_Enable and
            // OnDisable/BtnAds.
            main.aniBtnAds = Anim(adsBtn.gameObject.AddComponent<Animator>(), "BtnAds", "OnEnable", "BtnAds_Enable", "OnDisable", "BtnAds");
            main.objBell = Go("Bell", bottom, false);
            main.clsKnife = Group("Knife", m);
            var curKnife = Picture("CurKnife", main.clsKnife.transform);
            main.clsStageAndScore = Group("StageAndScore", m);
            main.txtStageNScore = Label("StageNScore", main.clsStageAndScore.transform);
            main.clsVIPCorner = Group("VIPCorner", m);
            Label("VIP", main.clsVIPCorner.transform, "VIP");

            // The skip button is wired on its own object to main's OnSkipBtnClick rather than
            // built by Btn. Its four labels and its CanvasGroup are slots UIBtnSkip reads.
            var skip = Add<UIBtnSkip>("SkipStage", m, false);
            Wire(skip.gameObject, main, "OnSkipBtnClick");
            skip.txtSkipStage = Label("SkipTo", skip.transform);
            skip.txtADS = Label("Free", skip.transform, "FREE WITH AD");
            skip.txtPrice = Label("Price", skip.transform);
            skip.txtCDTimes = Label("CountDown", skip.transform);
            skip.cgBtn = skip.gameObject.AddComponent<CanvasGroup>();
            // The portal sits in the main panel but belongs to the skip button.
            skip.clsSpinPortal = Add<SpinPortal>("Portal", m, false);
            skip.clsSpinPortal.v3SrcScale = Vector3.one;
            main.clsBtnSkip = skip;

            // the timed rewards
            Game.clsDailyReward = TimeReward("BigTimeReward", m, 1, 4 * 3600, 50);
            Game.clsTimeReward = TimeReward("TimeReward", m, 0, 10 * 60, 10);
            // Starts the list of current-knife images with the main one. MakeShop adds the shop's
            // image, so MakeShop has to run after MakeMain, or it would add to a list that does
            // not exist yet.
            Game.lstImgCurKnives = new List<Image> { curKnife };
        }

        /// <summary>
        /// Wires the reward object to its own OnClick with kind as the argument, and sets its
        /// countdown seconds and its apple amount.
        /// </summary>
        BtnTimeReward TimeReward(string name, Transform parent, int kind, int seconds, int apples)
        {
            var r = Add<BtnTimeReward>(name, parent);
            Wire(r.gameObject, r, "OnClick", kind);
            r.objExclam = Label("Ready", r.transform, "!", false).gameObject;
            r.txtTime = Label("CountDown", r.transform, "", false);
            r.nTime = seconds;
            r.nTomato = apples;
            return r;
        }

        void MakeGame()
        {
            // The game panel is also GameManager's objGameUI and clsUIGame.
            game = Panel<UIGame>("Game", AniUI.AniUITag.GAME);
            var g = game.transform;
            Game.objGameUI = game.gameObject;
            // UIGame takes the RectTransform of the shared HandDir made in MakePanels.
            game.rctHandDir = handDir.GetComponent<RectTransform>();
            // the knives left stand on the side of the thumb
            game.objHP_L = Go("KnivesLeft_L", g);
            game.objHP_R = Go("KnivesLeft_R", g, false);
            // The left and right copies each get their own HPProgress and PlayerKnives, so UIGame
            // holds both sides' components.
            game.clsHPProgressLeft = HP(game.objHP_L.transform);
            game.clsHPProgressRight = HP(game.objHP_R.transform);
            game.objKnives_L = Go("Knives_L", g);
            game.objKnives_R = Go("Knives_R", g, false);
            game.clsPlayerKnivesLeft = Icons<PlayerKnives>(game.objKnives_L.transform, "knife_icon");
            game.clsPlayerKnivesRight = Icons<PlayerKnives>(game.objKnives_R.transform, "knife_icon");
            // Heart icons go straight under the game panel.
            game.clsPlayerHeart = Icons<PlayerHeart>(g, "heart");
            // The HitArea button calls GameManager's ThrowKnife, so tapping it in the example
            // player throws a knife.
            game.objKnifeHitArea = Btn("HitArea", g, Game, "ThrowKnife").gameObject;
            // The continue prompt is also one of the Modals, so while it is the top modal only its
            // WatchAd and NoThanks buttons can be tapped.
            game.objUIContinue = Go("Continue", g, false);
            Label("Title", game.objUIContinue.transform, "CONTINUE?");
            Btn("WatchAd", game.objUIContinue.transform, game, "GameContinue");
            Btn("NoThanks", game.objUIContinue.transform, game, "ContinueCountEnd");
            game.clsSpinPortal = Add<SpinPortal>("Portal", g, false);
            game.clsSpinPortal.v3SrcScale = Vector3.one;
            game.transScoreSpawner = Go("ScoreSpawner", g).transform;
            // The FlyScore prefab, with three sprites: plus_1, plus_2 and plus_5.
            var fly = Go("FlyScore", canvas);
            fly.AddComponent<Image>();
            fly.AddComponent<FlyScore>().sptAddScore = new List<Sprite> { Art("plus_1"), Art("plus_2"), Art("plus_5") };
            game.preFlyScore = Prefab(fly);
            // UIGame gets the Canvas component made in Make.
            game.clsCanvas = canvas.GetComponent<Canvas>();
            game.btnAds = Btn("AdsHearts", g, game, "OnAdsHeartFull", null, false).gameObject;
            // Home and Shop go through UIManager rather than UIGame.
            Btn("Home", g, ui, "OnShowMainFromGame");
            Btn("Shop", g, ui, "OnShowShopFromGame");

            // The score label has an animator that starts at Idle and pairs OnActive/Active.
            Game.txtScore = Label("Score", g, "0");
            Game.aniTextScore = Anim(Game.txtScore.gameObject.AddComponent<Animator>(), "Idle", "OnActive", "Active");
            Game.txtStage = Label("Stage", g);
            Game.txtTrunkHP = Label("TrunkHP", g, "", false);
            Game.clsStageProgress = Add<StageProgress>("StageProgress", g);
            // Five stage nodes, coloured with colorPass once passed.
            Game.clsStageProgress.stageNodes = Many(5, i => Add<Image>("Node", Game.clsStageProgress.transform));
            Game.clsStageProgress.colorPass = Rgb(1, 0.8f, 0);
            Game.clsUIGame = game;
        }

        /// <summary>
        /// Puts HPProgress on the parent object itself, with a bar and a delta bar, each 20 by 300,
        /// and a count label.
        /// </summary>
        HPProgress HP(Transform parent)
        {
            var hp = parent.gameObject.AddComponent<HPProgress>();
            hp.rectBar = Add<RectTransform>("Bar", hp.transform);
            hp.rectBar.sizeDelta = new Vector2(20, 300);
            hp.rectBarDelta = Add<RectTransform>("BarDelta", hp.transform);
            hp.rectBarDelta.sizeDelta = new Vector2(20, 300);
            hp.txtNum = Label("Count", hp.transform);
            hp.matHp = new Material { name = "hp" };
            return hp;
        }

        /// <summary>
        /// Builds the row component T under the parent and one icon prefab from the art. Only
        /// PlayerHeart and PlayerKnives receive that prefab; any other T gets none. The row is
        /// named Hearts for heart art and KnifeIcons for anything else.
        /// </summary>
        T Icons<T>(Transform parent, string art) where T : Component
        {
            var row = Add<T>(art == "heart" ? "Hearts" : "KnifeIcons", parent);
            var icon = Go(art, canvas);
            icon.AddComponent<Image>().sprite = Art(art);
            // The icon starts at show, with show paired to show and hide paired to hide.
            Anim(icon.AddComponent<Animator>(), "show", "show", "show", "hide", "hide");
            var prefab = Prefab(icon);
            if (row is PlayerHeart ph)
            {
                ph.preHeart = prefab;
            }
            else if (row is PlayerKnives pk)
            {
                pk.preKnife = prefab;
            }
            return row;
        }

        void MakePlayLost()
        {
            // The lose panel of the classic mode has its score, stage and beat texts in the top
            // bar.
            playLost = Panel<UIPlayLost>("PlayLost", AniUI.AniUITag.PLAYLOST);
            var p = playLost.transform;
            playLost.clsTopBar = Group("TopBar", p);
            playLost.txtTitle = Label("Beat", playLost.clsTopBar.transform);
            playLost.txtScore = Label("Score", playLost.clsTopBar.transform);
            playLost.txtStage = Label("Stage", playLost.clsTopBar.transform);
            playLost.clsBottom = Group("Bottom", p);
            var b = playLost.clsBottom.transform;
            // Retry, Home and Shop go to UIManager, while AdsForApples goes to the SDK manager.
            Btn("Retry", b, ui, "OnRestartGame");
            Btn("Home", b, ui, "OnShowUIMain");
            var shopBtn = Btn("Shop", b, ui, "OnShowUIShop");
            playLost.objKnivesTag = Label("New", shopBtn.transform, "NEW", false).gameObject;
            Btn("AdsForApples", b, Sdk, "ShowVideoForCoinsFromLoseUI", 30);
        }

        void MakeChallenges()
        {
            // The chapter list is an EnhancedScroller whose rows go into Content, and
            // ScrollChallenges sits on the same object.
            challengesSel = Panel<UIChallengesSel>("ChallengesSel", AniUI.AniUITag.CHALLENGES_SEL);
            var list = Add<EnhancedScroller>("Chapters", challengesSel.transform);
            list.container = Go("Content", list.transform).transform;
            var sc = list.gameObject.AddComponent<ScrollChallenges>();
            sc.preCellViewRow = ChapterRow();
            sc.preCellViewSplit = Split();
            challengesSel.clsScrollChallenges = sc;
            Btn("Back", challengesSel.transform, ui, "OnShowUIMain");

            // The challenge lose panel has a boss head, a name, five stars with five star sounds,
            // and List, Retry and Home.
            challengesLost = Panel<UIChallengesLost>("ChallengesLost", AniUI.AniUITag.CHALLENGES_LOST);
            challengesLost.clsTopBar = Group("TopBar", challengesLost.transform);
            var lt = challengesLost.clsTopBar.transform;
            challengesLost.imgBossHead = Picture("BossHead", lt);
            challengesLost.txtBossName = Label("BossName", lt);
            challengesLost.txtTitle = Label("Beat", lt);
            // The lose and victory panels each get their own five star animators.
            challengesLost.lstAniStarFilleds = Stars(lt);
            challengesLost.lstStarAudios = Many(5, i => Clip("star_" + i));
            challengesLost.clsBottom = Group("Bottom", challengesLost.transform);
            var lb = challengesLost.clsBottom.transform;
            var lList = Btn("List", lb, ui, "OnShowUIChallengesSel");
            Btn("Retry", lb, ui, "OnRestartGame");
            Btn("Home", lb, ui, "OnShowUIMain");
            challengesLost.objKnivesTag = Label("New", lList.transform, "NEW", false).gameObject;

            // The victory panel has its own animator, starting at Idle and pairing OnEnter/Enter.
            challengesVictory = Panel<UIChallengesVictory>("ChallengesVictory", AniUI.AniUITag.CHALLENGES_WIN);
            Anim(challengesVictory.gameObject.AddComponent<Animator>(), "Idle", "OnEnter", "Enter");
            challengesVictory.clsTopBar = Group("TopBar", challengesVictory.transform);
            var vt = challengesVictory.clsTopBar.transform;
            challengesVictory.imgBossHead = Picture("BossHead", vt);
            challengesVictory.txtBossName = Label("BossName", vt);
            challengesVictory.lstAniStarFilleds = Stars(vt);
            challengesVictory.lstStarAudios = Many(5, i => Clip("star_" + i));
            challengesVictory.parPieces = Add<ParticleSystem>("Pieces", challengesVictory.transform, false);
            challengesVictory.clsBottom = Group("Bottom", challengesVictory.transform);
            var vb = challengesVictory.clsBottom.transform;
            // Next calls GameManager's NextChallenge and is kept as btnNext.
            challengesVictory.btnNext = Btn("Next", vb, Game, "NextChallenge");
            var vList = Btn("List", vb, ui, "OnShowUIChallengesSel");
            Btn("Home", vb, ui, "OnShowUIMain");
            challengesVictory.objKnivesTag = Label("New", vList.transform, "NEW", false).gameObject;
        }

        /// <summary>
        /// Five star pictures, each with an animator that starts at Empty and pairs OnEmpty/Empty
        /// and OnFilling/Filled.
        /// </summary>
        List<Animator> Stars(Transform parent)
        {
            return Many(5, i =>
            {
                var star = Picture("Star", parent, "star");
                return Anim(star.gameObject.AddComponent<Animator>(), "Empty", "OnEmpty", "Empty", "OnFilling", "Filled");
            });
        }

        /// <summary>
        /// The whole row calls OnBtnPlayClick, and its boss head calls OnBtnBossClick. It is built
        /// under the canvas and made a prefab, and its view is returned as the scroller's row
        /// template.
        /// </summary>
        EnhancedScrollerCellView ChapterRow()
        {
            var row = Go("ChapterRow", canvas);
            var v = row.AddComponent<ListChallengesRowView>();
            Wire(row, v, "OnBtnPlayClick");
            v.txtBossName = Label("Name", row.transform);
            v.imgBossHead = Picture("Head", row.transform);
            Wire(v.imgBossHead.gameObject, v, "OnBtnBossClick");
            v.matCucoloris = new Material { name = "locked" };
            v.lstStars = Many(5, i => Picture("Star", row.transform));
            v.sptFullStar = Art("star_full");
            v.sptEmptyStar = Art("star_empty");
            v.imgIconPlay = Picture("PlayIcon", row.transform, "icon_play");
            v.imgIconLock = Picture("LockIcon", row.transform, "icon_lock");
            Prefab(row);
            return v;
        }

        /// <summary>
        /// A split row template with only its view component, used by both scrollers.
        /// </summary>
        EnhancedScrollerCellView Split()
        {
            var split = Go("Split", canvas);
            var v = split.AddComponent<ListSplitView>();
            Prefab(split);
            return v;
        }

        /// <summary>
        /// The settings panel; its switches, NoAds button and background button go in Bottom.
        /// </summary>
        void MakeConfig()
        {
            config = Panel<UIConfig>("Settings", AniUI.AniUITag.CONFIG);
            var c = config.transform;
            config.clsTopBar = Group("TopBar", c);
            config.clsBottom = Group("Bottom", c);
            var b = config.clsBottom.transform;
            // Each switch names its on and off handlers on UIConfig. For Hand, on is right and off
            // is left; for Language, on is English and off is Chinese.
            config.sldBtnSnd = Switch("Sound", b, "OnTurnSoundOn", "OnTurnSoundOff", "ON", "OFF");
            config.sldBtnMusic = Switch("Music", b, "OnTurnMusicOn", "OnTurnMusicOff", "ON", "OFF");
            config.sldVibrate = Switch("Vibration", b, "OnTurnVibrateOn", "OnTurnVibrateOff", "ON", "OFF");
            config.sldRightHand = Switch("Hand", b, "OnTurnRightHandOn", "OnTurnLeftHandOff", "RIGHT", "LEFT");
            config.sldLanguage = Switch("Language", b, "OnTurnLanguageEn", "OnTurnLanguageCn", "ENGLISH", "中文");
            // The NoAds buy button passes the product name noads and the SDK manager, and its
            // price label reads $2.99.
            var noAds = Buy("NoAds", b, "noads", Sdk);
            config.objBtnNoAds = noAds.gameObject;
            config.txtNoAdsPrice = Label("NoAdsPrice", noAds.transform, "$2.99");
            // bgCommon comes from MakeWorld, which runs before MakePanels.
            config.clsBgCommon = bgCommon;
            var bgBtn = Btn("Background", b, config, "ChgBk");
            config.txtBgID = Label("BgID", bgBtn.transform);
            config.txtVersion = Label("Version", b);
            Btn("Tester", b, config, "OnHippoTestClick");
            Btn("Back", c, ui, "OnShowUIMain");

            // The network version object is wired to its own SwitchVerTextShow and is handed to
            // GameManager.
            var netVer = Add<NetVer>("NetVer", b);
            Wire(netVer.gameObject, netVer, "SwitchVerTextShow");
            netVer.comStar = Picture("Star", netVer.transform, "star");
            netVer.comTPR = Label("TPR", netVer.transform, "", false);
            netVer.clrStar = Rgb(1, 0.8f, 0);
            Game.clsNetVer = netVer;
        }

        /// <summary>
        /// Registers the listeners on the config field, not on a parameter, so it can only be
        /// called after MakeConfig has set config. The On label shows onText, and the Off label
        /// shows offText.
        /// </summary>
        SlideBtn Switch(string name, Transform parent, string onMethod, string offMethod, string onText, string offText)
        {
            var s = Add<SlideBtn>(name, parent);
            Wire(s.gameObject, s, "OnClick");
            s.objOn = Label("On", s.transform, onText).gameObject;
            s.objOff = Label("Off", s.transform, offText, false).gameObject;
            s.onTurnOn.AddPersistentListener(config, onMethod);
            s.onTurnOff.AddPersistentListener(config, offMethod);
            return s;
        }

        void MakeShop()
        {
            // The shop panel holds the tabs, the knife list, the progress bar and its own CurKnife
            // picture.
            shop = Panel<UIShop>("Shop", AniUI.AniUITag.SHOP);
            var s = shop.transform;
            var tabs = Go("Tabs", s).transform;
            string[] tabNames = { "Apples", "Challenges", "Classic", "Ads", "Buy" };
            // Five tab buttons, each passing its index, 0 to 4, to OnRBtnClick; their
            // RectTransforms fill lstObjs in that order.
            shop.lstObjs = Many(5, i => Btn("Tab" + tabNames[i], tabs, shop, "OnRBtnClick", i).GetComponent<RectTransform>());
            // Reads lstObjs[i], so the tabs have to exist first, and the NEW tags follow the same
            // tab order.
            shop.objKnivesTags = Many(5, i => Label("New", shop.lstObjs[i], "NEW", false).gameObject);
            var list = Add<EnhancedScroller>("List", tabs);
            // The scroller's RectTransform goes after the five tabs, at index 5.
            shop.lstObjs.Add(list.GetComponent<RectTransform>());
            list.container = Go("Content", list.transform).transform;
            var sc = list.gameObject.AddComponent<ScrollShop>();
            // One row template for each tab, plus the shared split.
            sc.preShopTomatoRowView = ShopRow<ListShopTomatoRowView>();
            sc.preShopChallengesRowView = ShopRow<ListShopChallengesRowView>();
            sc.preShopLevelRowView = ShopRow<ListShopLevelRowView>();
            sc.preShopADRowView = ShopRow<ListShopADRowView>();
            sc.preShopBuyRowView = ShopRow<ListShopBuyRowView>();
            sc.preCellViewSplit = Split();
            sc.lstNeedChgColorObjs = Many(2, i => Picture("Frame" + i, s));
            // Five key colours, one per tab. The dark ones scale every channel by 0.6, alpha
            // included, so (0.9, 0.3, 0.3) becomes (0.54, 0.18, 0.18).
            sc.lstKeyColors = new List<Color> { Rgb(0.9f, 0.3f, 0.3f), Rgb(0.6f, 0.3f, 0.9f), Rgb(0.3f, 0.7f, 0.9f), Rgb(0.3f, 0.8f, 0.4f), Rgb(0.9f, 0.7f, 0.2f) };
            sc.lstKeyDarkColors = sc.lstKeyColors.Select(k => k * 0.6f).ToList();
            // English and Chinese list names, one per tab, in the tab order.
            sc.lstEnListName = new List<string> { "APPLE KNIVES", "CHALLENGE KNIVES", "CLASSIC KNIVES", "AD KNIVES", "STORE KNIVES" };
            sc.lstCnListName = new List<string> { "苹果刀", "挑战刀", "经典刀", "广告刀", "商店刀" };
            sc.txtListName = Label("ListName", s);
            // The apples-for-ad group is ScrollShop's objTomatoBtns and has its own ads animator
            // and button.
            var adsForApples = Add<BtnAdsForCoin>("ApplesForAd", s, false);
            sc.objTomatoBtns = adsForApples.gameObject;
            adsForApples.aniBtnAds = Anim(adsForApples.gameObject.AddComponent<Animator>(), "BtnAds", "OnEnable", "BtnAds_Enable", "OnDisable", "BtnAds");
            Btn("AdsForApples", adsForApples.transform, adsForApples, "OnAdsBtnClick", 30);
            sc.objProgram = Go("Progress", s);
            sc.txtTPlayerKnivesCount = Label("Owned", s);
            // fFullMaskWidth of 400 matches the 400 width given to the progress bar below.
            sc.fFullMaskWidth = 400f;
            sc.rctProgressMask = Add<RectTransform>("Bar", sc.objProgram.transform);
            sc.rctProgressMask.sizeDelta = new Vector2(400, 20);
            sc.txtPageProgress = Label("PageProgress", sc.objProgram.transform);
            shop.clsScrollShop = sc;
            shop.objBell = Go("Bell", s, false);
            var shopKnife = Picture("CurKnife", s);
            Btn("Back", s, ui, "OnShowUIMain");
            Game.clsUIShop = shop;
            // Adds the shop's picture to the list MakeMain started.
            Game.lstImgCurKnives.Add(shopKnife);
        }

        /// <summary>
        /// Builds one shop row template of view type T, named after the type and wired as a whole
        /// to OnItemClick. The switch fills only the slots that type has; Fill then runs on the
        /// view before the row becomes a prefab.
        /// </summary>
        EnhancedScrollerCellView ShopRow<T>() where T : ListCellView
        {
            var row = Go(typeof(T).Name, canvas);
            var v = row.AddComponent<T>();
            Wire(row, v, "OnItemClick");
            switch (v)
            {
                case ListShopTomatoRowView r:
                    r.objNeedTomato = Go("Need", row.transform);
                    r.txtNeedTomato = Label("Apples", r.objNeedTomato.transform);
                    r.objCanGetTag = Label("CanGet", row.transform, "GET!", false).gameObject;
                    break;
                case ListShopChallengesRowView r:
                    r.objBoss = Go("Boss", row.transform);
                    r.imgBoss = Picture("BossHead", r.objBoss.transform);
                    r.objTxtKilled = Label("Owned", row.transform, "OWNED", false).gameObject;
                    r.objIconInDev = Label("InDev", row.transform, "COMING SOON", false).gameObject;
                    r.objKnivesTag = Label("New", row.transform, "NEW", false).gameObject;
                    break;
                case ListShopLevelRowView r:
                    r.objLevel = Go("Need", row.transform);
                    r.txtNeedLevel = Label("Stage", r.objLevel.transform);
                    r.objKnivesTag = Label("New", row.transform, "NEW", false).gameObject;
                    break;
                case ListShopADRowView r:
                    r.objAD = Go("Need", row.transform);
                    r.txtNeedAD = Label("Ads", r.objAD.transform);
                    r.objADsIcon = Picture("AdIcon", r.objAD.transform);
                    r.lstAdsSprite = new List<Sprite> { Art("ad_ready"), Art("ad_wait") };
                    r.objLock = Label("Locked", row.transform, "LOCKED", false).gameObject;
                    r.objBell = Go("Bell", row.transform, false);
                    break;
                case ListShopBuyRowView r:
                    r.objNeedMoney = Go("Need", row.transform);
                    r.txtNeedMoney = Label("Price", r.objNeedMoney.transform);
                    break;
            }
            Fill(v);
            Prefab(row);
            return v;
        }

        void MakeLeaderboard()
        {
            // The leaderboard panel has a message label in its top bar and a Back button.
            leaderboard = Panel<UILeaderboard>("Leaderboard", AniUI.AniUITag.LEADERBOARD);
            var l = leaderboard.transform;
            leaderboard.clsTopBar = Group("TopBar", l);
            leaderboard.clsBottom = Group("Bottom", l);
            // The Google Play group holds the four score buttons and SignIn, and the GameCenter
            // group gets no buttons.
            var gp = Go("GooglePlay", leaderboard.clsBottom.transform);
            leaderboard.objGooglePlayBtns = gp;
            leaderboard.objBtnUpdateScore = Btn("UpdateScore", gp.transform, leaderboard, "OnUpdateScore").gameObject;
            leaderboard.objBtnHighScore = Btn("HighScore", gp.transform, leaderboard, "OnUpdateHighScore").gameObject;
            leaderboard.objBtnMaxStage = Btn("MaxStage", gp.transform, leaderboard, "OnUpdateMaxStage").gameObject;
            leaderboard.objBtnBossChallenge = Btn("BossChallenge", gp.transform, leaderboard, "OnUpdateBossChallenge").gameObject;
            Btn("SignIn", gp.transform, leaderboard, "OnAuthenticate");
            leaderboard.objGameCenterBtns = Go("GameCenter", leaderboard.clsBottom.transform, false);
            leaderboard.txtMsgOut = Label("Message", leaderboard.clsTopBar.transform);
            Btn("Back", l, ui, "OnShowUIMain");
        }

        // ---------------------------------------------------------------- dialogs and popups
        void MakeDialogs()
        {
            // The logo screen, kept as GameManager's clsLogoUI.
            var logo = Add<UILogo>("Logo", canvas);
            Picture("Logo", logo.transform, "logo");
            Game.clsLogoUI = logo;

            // Go and Yes both call OnClickOK with 1, and No calls it with 0.
            var dlg = Add<UITopDlg>("Dialog", canvas, false);
            dlg.txtComment = Label("Comment", dlg.transform);
            dlg.objBtnGo = Btn("Go", dlg.transform, dlg, "OnClickOK", 1).gameObject;
            dlg.objBtns = Go("Buttons", dlg.transform);
            Btn("Yes", dlg.objBtns.transform, dlg, "OnClickOK", 1);
            Btn("No", dlg.objBtns.transform, dlg, "OnClickOK", 0);
            Game.clsUITopDlg = dlg;

            // The reward dialog; its stake label carries a SlidingNumber of its own.
            reward = Add<UIReward>("Reward", canvas, false);
            var r = reward.transform;
            reward.txtTomatoCnt = Label("Stake", r, "0");
            reward.clsTxtTomato = reward.txtTomatoCnt.gameObject.AddComponent<SlidingNumber>();
            reward.objBtnTake = Btn("Take", r, reward, "OnTake").gameObject;
            reward.btnTake3 = Btn("Take3", r, reward, "OnTake3Click");
            reward.imgTake3Bk = reward.btnTake3.GetComponent<Image>();
            reward.txtTake3 = Label("Label", reward.btnTake3.transform, "TAKE x3");
            reward.objTake3Wait = Label("Wait", reward.btnTake3.transform, "WAIT FOR AD", false).gameObject;
            reward.cTake3 = Rgb(0.3f, 0.8f, 0.3f);
            // Red and Black both call OnStart, with true and false.
            reward.objBtnRed = Btn("Red", r, reward, "OnStart", true).gameObject;
            reward.objBtnBlack = Btn("Black", r, reward, "OnStart", false).gameObject;
            reward.objBtnHome = Btn("Home", r, reward, "OnHideMe").gameObject;
            reward.aniTomato = Anim(Add<Animator>("Apple", r), "Idle", "OnTouch", "Touch");
            // Ten lights and two colours for them.
            reward.lstLights = Many(10, i => Picture("Light", r));
            reward.lstColor = new List<Color> { Rgb(0.3f, 0.3f, 0.3f), Rgb(1, 1, 0.5f) };
            Game.clsUIReward = reward;
            // Both timed rewards share this dialog; they already exist because MakeMain ran
            // earlier.
            Game.clsDailyReward.clsUIReward = reward;
            Game.clsTimeReward.clsUIReward = reward;

            // The rating prompt, with three answers wired to InGameRating.
            var rating = Add<InGameRating>("Rating", canvas, false);
            Label("Ask", rating.transform, "Enjoying the game? Rate it!");
            Btn("RateNow", rating.transform, rating, "OnRateItNow");
            Btn("RemindLater", rating.transform, rating, "OnRemindMeLate");
            Btn("NoThanks", rating.transform, rating, "OnNoThanks");
            Game.clsInGameRating = rating;

            // Tapping the popup calls its OnClickMe. Flying apples come from the AppleFly prefab
            // and head for the top bar's apple label.
            var got = Add<UIGotTomato>("GotApples", canvas, false);
            Wire(got.gameObject, got, "OnClickMe");
            got.txtCount = Label("Count", got.transform);
            got.transFirstPos = At(Go("FirstPos", got.transform), 0, 60).transform;
            var tomato = Go("AppleFly", canvas);
            tomato.AddComponent<Image>().sprite = Art("apple");
            var tf = tomato.AddComponent<TomatoFly>();
            // Flying apples rotate at a steady rate and move with a cubic ease-in.
            tf.RotateEaseType = iTween.EaseType.linear;
            tf.MoveEaseType = iTween.EaseType.easeInCubic;
            got.preTomatoFly = Prefab(tomato);
            got.transTomatoCnt = apples.transform;
            Game.clsUIGotTomato = got;

            // Built here, before Panels and Modals are filled, since both include it.
            MakeBossDefeated();

            var daily = Add<UIDailyReward>("DailyReward", canvas, false);
            // Seven days, with item i getting coins[i]: Day1 has nIdx 0 and +10, and Day7 has nIdx
            // 6 and +100.
            int[] coins = { 10, 20, 30, 40, 50, 60, 100 };
            daily.lstItems = Many(7, i =>
            {
                var item = Add<DailyReward_Item>("Day" + (i + 1), daily.transform);
                item.nIdx = i;
                item.nRewardCoins = coins[i];
                Label("Apples", item.transform, "+" + coins[i]);
                item.imgState = Picture("State", item.transform, null, false);
                item.imgLeftBk = Picture("Left", item.transform);
                item.imgRightBk = Picture("Right", item.transform);
                item.cItemColor = Rgb(0.8f, 0.8f, 0.8f);
                item.cItemLightColor = Rgb(1, 1, 0.6f);
                return item;
            });
            // Tick and clock sprites for the day states.
            daily.sptTick = Art("tick");
            daily.sptClock = Art("clock");
            Btn("Claim", daily.transform, daily, "OnClaimClick");
            // The ad claim button shows a WAIT FOR AD label when needed.
            daily.btnAds = Btn("Claim3", daily.transform, daily, "OnClaimAdsClick");
            daily.objAdsWait = Label("Wait", daily.btnAds.transform, "WAIT FOR AD", false).gameObject;
            Game.clsUIDailyReward = daily;

            // The VIP dialog is kept by both GameManager and the main panel.
            vip = Add<UIVIP>("VIP", canvas, false);
            var sub = Buy("Subscribe", vip.transform, "vip1", Sdk);
            vip.txtBtnCommet = Label("Offer", sub.transform);
            vip.txtCommet = Label("Terms", vip.transform);
            Btn("Policy", vip.transform, vip, "OnLinkClick");
            Btn("Close", vip.transform, vip, "HideMe");
            Game.clsUIVIP = vip;
            main.clsUIVIP = vip;

            // The weapon unlock popup; GetComponent finds WeaponGetManager on the GameManager
            // object.
            var unlock = Add<WeaponUnlock>("WeaponUnlock", canvas, false);
            unlock.imgKnife = Picture("Knife", unlock.transform);
            unlock.txtInfo = Label("Info", unlock.transform);
            Btn("Use", unlock.transform, unlock, "UseWeapon");
            Game.GetComponent<WeaponGetManager>().clsWeaponUnlock = unlock;

            // The test object sits in the canvas, and its FPS display starts disabled.
            var admin = Add<TestLvScript>("Admin", canvas);
            admin.clsDaily = Game.clsDailyReward;
            admin.clsTime = Game.clsTimeReward;
            admin.clsShowFPS = Add<ShowFPS>("FPS", admin.transform);
            admin.clsShowFPS.enabled = false;
            Fill(admin);
            Game.objTestLvScript = admin;

            // Panels gets the nine panels in lstUis order, then eleven dialogs and popups, twenty
            // in all.
            Panels.AddRange(ui.lstUis.Select(p => p.gameObject));
            Panels.AddRange(new[] { game.objUIContinue, logo.gameObject, dlg.gameObject, reward.gameObject, rating.gameObject, got.gameObject,
                bossDefeated.gameObject, daily.gameObject, vip.gameObject, unlock.gameObject, admin.gameObject });
            // Nine modals; Logo and Admin are panels but not modals. Player picks the modal it
            // finds last while walking the canvas's children, not the last one in this list, which
            // is why the confirm dialog is moved to the end below.
            Modals.AddRange(new[] { game.objUIContinue, reward.gameObject, rating.gameObject, got.gameObject, bossDefeated.gameObject,
                daily.gameObject, vip.gameObject, unlock.gameObject, dlg.gameObject });
            // the confirm dialog stands above every other
            dlg.transform.SetAsLastSibling();
            // UIManager gets the boss dialog only after MakeBossDefeated has built it.
            ui.clsUIBossDefeated = bossDefeated;
            // Three objects in lstClickCoinBtnDeny: the apple popup, the weapon unlock and the
            // continue prompt.
            ui.lstClickCoinBtnDeny = new List<GameObject> { got.gameObject, unlock.gameObject, game.objUIContinue };
        }

        /// <summary>
        /// Four offers are built from parallel arrays, index 0 to 3: two hearts, one heart, full
        /// hearts, and the ad heart, which alone gets a FREE fee label. Every list below has four
        /// entries in this order.
        /// </summary>
        void MakeBossDefeated()
        {
            bossDefeated = Add<UIBossDefeated>("BossDefeated", canvas, false);
            var b = bossDefeated.transform;
            bossDefeated.aniBossDefeated = Anim(bossDefeated.gameObject.AddComponent<Animator>(), "Idle", "OnAniIn", "In", "OnAniOut", "Out");
            bossDefeated.clsUIGroup = Group("Offers", b);
            var offers = bossDefeated.clsUIGroup.transform;
            string[] names = { "TwoHearts", "OneHeart", "FullHearts", "AdHeart" };
            string[] handlers = { "OnBuyHeartTwo", "OnBuyHeartOne", "OnBuyHeartFull", "OnAdsHeartOne" };
            string[] titles = { "+2 MAX HEARTS", "+1 MAX HEART", "FULL HEARTS", "+1 MAX HEART (AD)" };
            bossDefeated.lstBtns = Many(4, i => Btn(names[i], offers, bossDefeated, handlers[i]));
            // Each offer button's Image, read back from the button for lstImgBtnBk.
            bossDefeated.lstImgBtnBk = bossDefeated.lstBtns.Select(x => x.GetComponent<Image>()).ToList();
            bossDefeated.lstBtnName = Many(4, i => Label("Title", bossDefeated.lstBtns[i].transform, titles[i]));
            bossDefeated.lstTextFee = Many(4, i => Label("Fee", bossDefeated.lstBtns[i].transform, i == 3 ? "FREE" : ""));
            bossDefeated.lstImgHeart = Many(4, i => Picture("Heart", bossDefeated.lstBtns[i].transform, "heart"));
            bossDefeated.lstImgFeeIcon = Many(4, i => Picture("FeeIcon", bossDefeated.lstBtns[i].transform));
            bossDefeated.lstObjTick = Many(4, i => Label("Bought", bossDefeated.lstBtns[i].transform, "✓", false).gameObject);
            // Fees of 200, 100, 50 and 0, matching the offer order.
            bossDefeated.lstFee = new List<int> { 200, 100, 50, 0 };
            bossDefeated.lstColorBtnBk = new List<Color> { Rgb(0.9f, 0.3f, 0.3f), Rgb(0.9f, 0.5f, 0.3f), Rgb(0.3f, 0.8f, 0.4f), Rgb(0.3f, 0.6f, 0.9f) };
            bossDefeated.cGray = Rgb(0.5f, 0.5f, 0.5f);
            bossDefeated.cGrayBtnBk = Rgb(0.3f, 0.3f, 0.3f);
            bossDefeated.cHeart = Rgb(1, 0.2f, 0.2f);
            bossDefeated.cAdsHeart = Rgb(1, 0.4f, 0.4f);
            bossDefeated.cAdsBtnName = Rgb(1, 1, 1);
            bossDefeated.cAdsBtnFee = Rgb(1, 1, 0.6f);
            bossDefeated.sptColorFeeIcon = Art("apple");
            bossDefeated.sptGrayFeeIcon = Art("apple_gray");
            var treasure = Go("Treasure", b).transform;
            // A 400 by 20 progress mask with two bars inside it.
            bossDefeated.rectProgressMask = Add<RectTransform>("Progress", treasure);
            bossDefeated.rectProgressMask.sizeDelta = new Vector2(400, 20);
            bossDefeated.rectProgress0 = Add<RectTransform>("Bar0", bossDefeated.rectProgressMask);
            bossDefeated.rectProgress1 = Add<RectTransform>("Bar1", bossDefeated.rectProgressMask);
            bossDefeated.txtReward = Label("Reward", treasure, "", false);
            bossDefeated.imgRewardIcon = Picture("RewardIcon", treasure, "apple");
            // The chest starts at Closed and pairs OnOpen/Open and OnClose/Closed.
            bossDefeated.aniTreasureChest = Anim(Add<Animator>("Chest", treasure, false), "Closed", "OnOpen", "Open", "OnClose", "Closed");
            bossDefeated.objFlowLight = Go("FlowLight", b, false);
            bossDefeated.objHandDir = handDir;
            // Next goes into Offers after lstBtns is built, so it is not one of the four offers.
            Btn("Next", offers, bossDefeated, "OnNext");
            Game.clsUIBossDefeated = bossDefeated;
        }

        // ---------------------------------------------------------------- the SDK object
        void MakeSdk()
        {
            // Runs after MakePanels and MakeDialogs because it uses reward, config, leaderboard
            // and main.
            var s = Sdk.gameObject;
            Sdk.objUIAds = Go("AdsDebug", canvas, false);
            Sdk.MsgOutTxt = Label("Log", Sdk.objUIAds.transform);
            Sdk.clsUIReward = reward;
            // GVersion sits on the settings panel's version label.
            Sdk.clsGVersion = config.txtVersion.gameObject.AddComponent<GVersion>();
            var gpg = s.AddComponent<MyGooglePlayGames>();
            // The Google Play component writes to the same debug log label as SDKMgr.
            gpg.MsgOutTxt = Sdk.MsgOutTxt;
            leaderboard.clsMyGooglePlayGames = gpg;
            // The service components all sit on the SDK object beside SDKMgr.
            s.AddComponent<MyAdjust>();
            s.AddComponent<FBManager>();
            s.AddComponent<MyTalkingData>();
            s.AddComponent<MyAdmob>();
            s.AddComponent<MyAudience>();
            s.AddComponent<MyUnityAds>();
            s.AddComponent<MyFirebase>();
            Sdk.clsIAPMgr = s.AddComponent<IAPMgr>();
            Sdk.clsIAPMgr.clsUIMain = main;
            var listener = s.AddComponent<IAPListener>();
            // Purchase results reach SDKMgr's OnPurchaseComplete and OnPurchaseFailed by name.
            listener.onPurchaseComplete.AddPersistentListener(Sdk, "OnPurchaseComplete");
            listener.onPurchaseFailed.AddPersistentListener(Sdk, "OnPurchaseFailed");
            Game.clsSDKMgr = Sdk;
        }

        // ---------------------------------------------------------------- the GameManager's slots
        void MakeGameManager()
        {
            // Fills the GameManager slots that no other step sets, so it runs last.
            Game.clsBgCommon = bgCommon;
            // The player starts with a maximum of three hearts.
            Game.nPlayerMaxHeart = 3;
            var snd = Go("SoundPlayer", null);
            snd.AddComponent<AudioSource>();
            snd.AddComponent<SoundPlayer>();
            Game.preSndPlayer = Prefab(snd);
            // 55 general clips, snd_0 to snd_54, then small sets for circle, boss, explosion and
            // glass sounds.
            Game.sndClips = Many(55, i => Clip("snd_" + i));
            Game.sndCircleHit = Many(3, i => Clip("circle_hit_" + i));
            Game.sndCircleDie = Many(2, i => Clip("circle_die_" + i));
            Game.sndBossHit = Many(2, i => Clip("boss_hit_" + i));
            Game.sndBossDie = Many(2, i => Clip("boss_die_" + i));
            Game.sndExplosion = Many(2, i => Clip("explosion_" + i));
            Game.sndGlassCrack = Many(2, i => Clip("glass_crack_" + i));
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LorbeDex;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>Builds "Scene01" as its scene file would hold it.</summary>
public static class Scene01
{
    public static void Build()
    {
        // Prefab asset: only Instantiate brings it into the scene.
        var coin = Obj("Coin", null);
        coin.AddComponent<triggerCoin>();
        coin.AddComponent<MeshRenderer>();
        Box(coin, 1, 1, 1, true);
        EngineHost.MakeAsset(coin);

        var mainCam = Obj("MainCam", null, 0, 2, -8);
        mainCam.AddComponent<Camera>();
        var blur = mainCam.AddComponent<Blur>();
        blur.enabled = false;
        var camPosRou = Obj("CamPosRou", null, 0, 10, 100).transform;
        var m = Obj("Main", null).AddComponent<main>();
        m.cam = mainCam.transform;
        m.camPosRou = camPosRou;
        m.camIntro = Obj("CamIntro", null, 0, 5, -20).transform;
        m.camIntro.gameObject.AddComponent<Camera>();
        m.camEnd = Obj("CamEnd", null, 0, 2, -8).transform;
        m.prudencia = Obj("Prudencia", null, 0, 0, -4);
        m.prudencia.AddComponent<Animator>();
        var canvas = Ui("Canvas", null).transform;
        m.panelMain = Ui("PanelMain", canvas).AddComponent<CanvasGroup>();
        m.panelSG = Panel("PanelSG", canvas);
        m.fade = Panel("Fade", canvas);
        m.fade2 = Panel("Fade2", canvas);
        m.btnCont = Ui("BtnCont", canvas, false);

        var voices = Obj("Voices", null);
        var vc = voices.AddComponent<voiceController>();
        var prudence = Obj("Prudence", null, 2, 0, -4);
        vc.prudence = prudence.AddComponent<Animator>();
        vc.SMR = prudence.AddComponent<SkinnedMeshRenderer>();
        prudence.SetActive(false);
        vc.allVoices = new Voice[62];
        for (int i = 0; i < 62; i++)
        {
            vc.allVoices[i] = new Voice { aud = Clip("voice" + i.ToString("00"), voices.transform), btn = new RectTransform[0], waitEffect = new float[0] };
        }
        vc.allVoices[3].btn = new[] { Rt(Ui("BtnDriving", m.panelSG)), Rt(Ui("BtnBoard", m.panelSG)) };
        vc.allVoices[3].waitEffect = new[] { 0.2f, 0.3f };
        voices.AddComponent<aud>().click = Clip("Click", voices.transform);

        m.boardController = BuildBoard(m.cam, camPosRou, blur);
        m.carController = BuildDriving(m, coin);
    }

    static GameObject BuildBoard(Transform cam, Transform originCam, Blur blur)
    {
        var board = Obj("Board", null);
        var bt = board.transform;
        var bc = board.AddComponent<boardController>();
        bc.cam = cam;
        bc.originCam = originCam;
        bc.boardPos = new Transform[12];
        bc.camPos = new Transform[12];
        bc.camPosBack = new Transform[12];
        for (int i = 0; i < 12; i++)
        {
            var n = i.ToString("00");
            var sq = Obj("Square" + n, bt, 2 * i, 0, 100);
            var ne = sq.AddComponent<numberEffect>();
            ne.mesh = sq.AddComponent<MeshRenderer>();
            ne.normal = Color.white;
            ne.hover = new Color(1, 0.8f, 0);
            Box(sq, 2, 1, 2, true);
            bc.boardPos[i] = sq.transform;
            bc.camPos[i] = Obj("CamPos" + n, bt, 2 * i, 4, 95, 30).transform;
            bc.camPosBack[i] = Obj("CamPosBack" + n, bt, 2 * i, 4, 105, 30, 180).transform;
        }
        // Figures face +x (right is -z): kids start 0.8 left of square 0, adults 0.8 right.
        bc.kidM = Figure("KidM", bt, 100.8f);
        bc.kidF = Figure("KidF", bt, 100.8f);
        bc.adultM = Figure("AdultM", bt, 99.2f);
        bc.adultF = Figure("AdultF", bt, 99.2f);
        bc.winAud = Clip("WinAud", bt);
        bc.winMale = Clip("WinMale", bt);
        bc.winFemale = Clip("WinFemale", bt);
        bc.loseMale = Clip("LoseMale", bt);
        bc.loseFemale = Clip("LoseFemale", bt);

        var ui = Ui("BoardCanvas", bt).transform;
        bc.panelData = Panel("PanelData", ui);
        var pd = bc.panelData.transform;
        bc.txtData = Txt("TxtData", pd);
        bc.nameInput = Ui("NameInput", pd).AddComponent<InputField>();
        bc.genreM = Ui("GenreM", pd).AddComponent<Toggle>();
        bc.genreF = Ui("GenreF", pd).AddComponent<Toggle>();
        bc.genreM.onValueChanged.AddListener(on => bc.SetGenre(0));
        bc.genreF.onValueChanged.AddListener(on => bc.SetGenre(1));
        bc.txtTurn = Txt("TxtTurn", ui);
        bc.txtTurn.gameObject.AddComponent<CanvasGroup>();
        bc.txtTurn.gameObject.SetActive(false);
        bc.exitBtn = Ui("ExitBtn", ui, false);
        bc.logoM = Ui("LogoBoard", ui, false);
        bc.txtEnd = Txt("TxtEnd", bc.panelEnd = Panel("PanelEnd", ui));
        bc.panelIns = Panel("PanelIns", ui);
        bc.panelProgress = Panel("PanelProgress", ui);
        var pp = bc.panelProgress.transform;
        bc.barPos = new RectTransform[12];
        for (int i = 0; i < 12; i++)
        {
            bc.barPos[i] = Rt(Ui("Bar" + i.ToString("00"), pp, true, new Vector3(60 * i - 330, 0, 0)));
        }
        bc.RTKidM = Rt(Img("ProgKidM", pp, false).gameObject);
        bc.RTKidF = Rt(Img("ProgKidF", pp, false).gameObject);
        bc.RTAdultM = Rt(Img("ProgAdultM", pp, false).gameObject);
        bc.RTAdultF = Rt(Img("ProgAdultF", pp, false).gameObject);
        // The kid's sprite sits 17 right of the first bar marker and the adult's 17 left.
        bc.RTKidM.localPosition = bc.RTKidF.localPosition = new Vector3(-313, 0, 0);
        bc.RTAdultM.localPosition = bc.RTAdultF.localPosition = new Vector3(-347, 0, 0);

        BuildRoulette(bt, ui, blur);
        board.SetActive(false);
        return board;
    }

    static void BuildRoulette(Transform bt, Transform ui, Blur blur)
    {
        var rou = Ui("Roulette", bt, true, new Vector3(0, 10, 110));
        var rt = rou.transform;
        var rc = rou.AddComponent<rouletteController>();
        var sw = rou.AddComponent<SpinWheel>();
        rc.rouletteUp = Rt(Ui("RouletteUp", rt));
        rc.rouletteDown = Rt(Ui("RouletteDown", rt, true, new Vector3(0, -20, 0)));
        rc.rouletteMove = Rt(Ui("RouletteMove", rt, true, rc.rouletteDown.localPosition));
        var wheel = Ui("Wheel", rc.rouletteMove);
        var wt = wheel.transform;
        var needle = Ui("Needle", rc.rouletteMove, true, new Vector3(0, 2, 0));
        needle.tag = "Point";
        rc.needle = Box(needle, 0.2f, 0.2f, 1, false);
        rc.needle.enabled = false;

        // Slot k sits at 270 + 45k degrees, so prize k ends under the needle.
        int[] outcome = { 0, 1, 1, 0, 2, 2, 1, 0 };
        rc.parentBacks = Ui("Backs", wt, false);
        rc.parentBacksL = Ui("BacksL", wt, false);
        rc.parentLights = Ui("Lights", wt, false);
        rc.parentLetters = Ui("Letters", wt);
        for (int k = 0; k < 8; k++)
        {
            float a = 270 + 45 * k;
            var slot = Ui("Slot" + k, wt, true, Ring(a, 2));
            var cr = slot.AddComponent<checkRoulette>();
            cr.index = outcome[k];
            cr.indexEffect = k;
            Box(slot, 0.6f, 0.6f, 1, true);
            var pin = Ui("Pin" + k, wt, true, Ring(a + 22.5f, 2));
            pin.AddComponent<hitSound>();
            Box(pin, 0.2f, 0.2f, 1, false);
            Img("Back" + k, rc.parentBacks.transform, false);
            Img("BackL" + k, rc.parentBacksL.transform, false);
            Img("Light" + k, rc.parentLights.transform, false);
            Ui("Letter" + k, rc.parentLetters.transform, true, Ring(a, 1.5f)).AddComponent<Text>();
        }
        rc.letterOrigin = new Color(0.3f, 0.3f, 0.3f);
        rc.roulette = sw.roulette = Rt(wheel);
        rc.B = blur;
        rc.auds = Clips("RouAud", rt, 6);
        var effect = Obj("Effect", null);
        EngineHost.MakeAsset(effect);
        rc.effectsL = Enumerable.Repeat(effect.transform, 15).ToArray();
        sw.prize = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7 };
        sw.animationCurves = new List<AnimationCurve> { AnimationCurve.EaseInOut(0, 0, 1, 1) };

        // Question panel: each answer button holds its text; answers slide from down to up.
        rc.panel = Panel("PanelQuest", ui);
        var qp = rc.panel.transform;
        rc.questTxt = Txt("TxtQuest", qp);
        rc.ansTxt = new Text[3];
        rc.ansRT = new RectTransform[3];
        rc.upAnsRT = new RectTransform[3];
        for (int i = 0; i < 3; i++)
        {
            rc.ansRT[i] = Rt(Img("Ans" + i, qp, true).gameObject);
            rc.ansRT[i].gameObject.AddComponent<CanvasGroup>();
            rc.ansTxt[i] = Txt("TxtAns" + i, rc.ansRT[i]);
            rc.upAnsRT[i] = Rt(Ui("UpAns" + i, qp, true, new Vector3(0, -60 * i, 0)));
        }
        rc.downAnsRT = Rt(Ui("DownAns", qp, true, new Vector3(0, -400, 0)));
        string[] qs = { "¿Por dónde se cruza la calle?", "¿Qué indica la luz roja?", "¿Quién usa el cinturón?" };
        string[][] ans =
        {
            new[] { "Por el paso peatonal", "Entre los autos", "Por donde sea" },
            new[] { "Avanzar", "Detenerse", "Acelerar" },
            new[] { "Solo el conductor", "Nadie", "Todos" },
        };
        rc.allQuest = new Quest[3];
        for (int i = 0; i < 3; i++)
        {
            rc.allQuest[i] = new Quest { question = qs[i], answers = ans[i], questAud = Clip("Quest" + i, rt), ansAud = Clips("Quest" + i + "Ans", rt, 3), option = i };
        }
        rc.correctAns = Panel("Correct", ui);
        rc.wrongAns = Panel("Wrong", ui);
        rc.correctAnsR = Panel("CorrectR", ui);
        rc.wrongAnsR = Panel("WrongR", ui);

        // Dares 0, 4 and 7 are the timed ones.
        rc.challenges = new[]
        {
            "Salta en un pie", "Nombra tres señales", "Imita una sirena", "Explica cómo cruzar",
            "Camina en línea recta", "Di para qué sirve el cinturón", "Imita un semáforo", "Di cinco reglas de tránsito",
        };
        rc.chalAud = Clips("Chal", rt, 8);
        rc.txtGive = Txt("TxtGive", rc.panelGive = Panel("PanelGive", ui));
        rc.txtChal = Txt("TxtChal", rc.panelChal = Panel("PanelChal", ui));
        rc.txtTimer = Txt("TxtTimer", rc.panelTimer = Panel("PanelTimer", ui));
        rc.txtRate = Txt("TxtRate", rc.panelRate = Panel("PanelRate", ui));
        rc.selStar = new Sprite { name = "StarOn" };
        rc.unSelStar = new Sprite { name = "StarOff" };
        rc.stars = new Image[5];
        for (int i = 0; i < 5; i++)
        {
            rc.stars[i] = Img("Star" + i, rc.panelRate, true);
            rc.stars[i].sprite = rc.unSelStar;
        }
    }

    static GameObject BuildDriving(main m, GameObject coin)
    {
        var drv = Obj("Driving", null);
        var dt = drv.transform;
        var cc = drv.AddComponent<carController>();
        cc.playerCam = Obj("PlayerCam", dt, 0, 3, -4);
        var tp = cc.playerCam.AddComponent<TPCamera>();
        tp.enabled = false;
        tp.cam = Obj("PlayerCamera", cc.playerCam.transform).AddComponent<Camera>();
        tp.mask = 1 << 9;
        tp.MaxUpY = 3;
        tp.isPlayer = true;
        SetField(tp, "distanceAway", 4f);
        SetField(tp, "distanceUp", 2f);
        cc.avatarM = Avatar("AvatarM", dt);
        cc.avatarF = Avatar("AvatarF", dt);
        var wall = Obj("Wall", dt, 0.5f, 2, -4);
        wall.layer = 9;
        Box(wall, 0.6f, 4, 1, false);

        // Cars 1..5; CarC[0] stays null (walking).
        cc.CarC = new CarControl[6];
        var games = new GameCar[5];
        for (int i = 1; i <= 5; i++)
        {
            var car = Obj("Car" + i, dt, 30 + 5 * (i - 1), 0, 0);
            car.tag = "Car";
            Box(car, 2, 1.5f, 4, false);
            var ctl = car.AddComponent<CarControl>();
            var oi = car.AddComponent<ObjectInfo>();
            oi.radius = 2;
            oi.heights = new Vector3(0, 1, 0);
            games[i - 1] = car.AddComponent<GameCar>();
            games[i - 1].cc = ctl;
            games[i - 1].oi = oi;
            foreach (var w in new[] { "left", "right", "front", "back", "bright", "normal" })
            {
                SetField(ctl.window, w, Obj("Win_" + w, car.transform).AddComponent<MeshRenderer>());
            }
            var p = ctl.points;
            p.lookFore1 = new Vector3(0, 1, 0.5f);
            p.lookFore2 = new Vector3(0, 1, 1.5f);
            p.lookBack = new Vector3(0, 1, -0.5f);
            p.lookLeft = new Vector3(-0.5f, 1, 0);
            p.lookRight = new Vector3(0.5f, 1, 0);
            ctl.sub.engine = Clip("Engine", car.transform);
            cc.CarC[i] = ctl;
        }

        // Road: traffic light (side true, starts red), stop and yield signs, the car trigger.
        var tl = Obj("TrafficLight", dt, 30, 0, 20);
        Box(tl, 4, 3, 2, true);
        var tlc = tl.AddComponent<trafficLight>();
        tlc.side = true;
        tlc.red = Obj("Red", tl.transform).AddComponent<MeshRenderer>();
        tlc.yellow = Obj("Yellow", tl.transform).AddComponent<MeshRenderer>();
        tlc.green = Obj("Green", tl.transform).AddComponent<MeshRenderer>();
        tlc.redC = new Color(1, 0, 0);
        tlc.yellowC = new Color(1, 1, 0);
        tlc.greenC = new Color(0, 1, 0);
        tlc.redA = tlc.yellowA = tlc.greenA = new Color(0.2f, 0.2f, 0.2f);
        var stop = Obj("StopSign", dt, 30, 0, 40);
        stop.AddComponent<stopSign>();
        Box(stop, 4, 3, 2, true);
        var give = Obj("YieldSign", dt, 30, 0, 60);
        give.AddComponent<yieldSign>();
        Box(give, 4, 3, 2, true);
        var trig = Obj("CarTrigger", dt, -10, 0, 0);
        trig.AddComponent<triggerCar>();
        Box(trig, 2, 2, 2, true);
        cc.coinsPos = new[] { Obj("CoinPos1", dt, 0, 0, 5).transform, Obj("CoinPos2", dt, 10, 0, 5).transform };
        cc.allCoins = new[] { new Coins { coins = new GameObject[5] }, new Coins { coins = new GameObject[5] } };
        cc.ins = new[] { "Usa el joystick para caminar", "Cambia de vehículo con el botón", "Recoge monedas para sumar puntos" };
        cc.indVoice = new[] { 8, 10, 11 };

        var ui = Ui("CarCanvas", dt).transform;
        cc.txtScore = Txt("TxtScore", cc.panelGame = Panel("PanelGame", ui));
        cc.panelData = Panel("PanelCarData", ui);
        var pd = cc.panelData.transform;
        cc.inputName = Ui("CarNameInput", pd).AddComponent<InputField>();
        cc.genreM = Ui("CarGenreM", pd).AddComponent<Toggle>();
        cc.genreF = Ui("CarGenreF", pd).AddComponent<Toggle>();
        cc.genreM.onValueChanged.AddListener(on => cc.SetGenre(0));
        cc.genreF.onValueChanged.AddListener(on => cc.SetGenre(1));
        cc.txtIns = Txt("TxtIns", cc.panelIns = Panel("PanelCarIns", ui));
        var fx = Txt("TxtEffect", ui);
        fx.text = "¡A conducir!";
        fx.gameObject.AddComponent<CanvasGroup>();
        fx.gameObject.SetActive(false);
        cc.txtEffect = Rt(fx.gameObject);
        cc.joy = Ui("Joy", ui, false);
        cc.joyCar = Ui("JoyCar", ui, false);
        cc.fade = Panel("FadeCar", ui);
        cc.logoM = Ui("LogoCar", ui, false);

        // Tips and warnings.
        cc.msgs = Ui("Msgs", ui, false);
        var mt = cc.msgs.transform;
        var mc = cc.msgs.AddComponent<msgControl>();
        mc.panelMsg = Panel("PanelMsg", mt);
        var pm = mc.panelMsg.transform;
        mc.txtMsg = Txt("TxtMsg", pm);
        mc.upRT = Rt(Ui("MsgUp", pm));
        mc.downRT = Rt(Ui("MsgDown", pm, true, new Vector3(0, -200, 0)));
        mc.rtImg = Rt(Ui("MsgImg", pm, true, mc.downRT.localPosition));
        mc.allMsg = new[] { "Cruza por el paso peatonal", "Respeta las señales de tránsito", "Usa siempre el cinturón" };
        mc.audMsg = Clips("Msg", mt, 3);
        mc.allWarnings = new[] { "¡Cuidado! No respetaste la señal", "¡Cuidado! Debes ceder el paso" };
        mc.audWarnings = Clips("Warn", mt, 2);
        mc.timeWarnigs = new[] { 2f, 2f };

        // Car camera rig: cameras found by name under it.
        var rig = Obj("CarCam", null);
        var rt = rig.transform;
        var camCtl = rig.AddComponent<CameraControl>();
        camCtl.scnCam.viewAutoFlip = true;
        cc.CarsC = rig.AddComponent<CarsControl>();
        cc.CarsC.cars = games;
        cc.CarsC.coin = coin;
        var scn = Obj("ScnCam", rt, 30, 3, -8);
        scn.AddComponent<Camera>();
        Obj("HomePos", rt, 30, 3, -8);
        Obj("MenuPos6", rt, 30, 10, -15, 20);
        var sky = Obj("SkyCam", rt);
        sky.AddComponent<Camera>();
        camCtl.canCam = Obj("CanCam", rt, 30, 2, -2).AddComponent<Camera>();
        camCtl.canCam.gameObject.SetActive(false);
        var head = Txt("GuiHead", rt);
        head.gameObject.SetActive(false);
        rig.AddComponent<GuiText>().texts = new[] { head };
        rig.AddComponent<Sounds>().sources = new[] { Clip("SwToggle03", rt) };
        scn.SetActive(false);
        sky.SetActive(false);
        cc.carCam = new[] { scn, sky };
        m.carCam = rig;
        rig.SetActive(false);
        drv.SetActive(false);
        return drv;
    }

    static GameObject Obj(string name, Component parent, float x = 0, float y = 0, float z = 0, float pitch = 0, float yaw = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent ? parent.transform : null, false);
        go.transform.localPosition = new Vector3(x, y, z);
        go.transform.localRotation = Quaternion.Euler(pitch, yaw, 0);
        return go;
    }

    static GameObject Ui(string name, Component parent, bool active = true, Vector3 pos = default(Vector3))
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent ? parent.transform : null, false);
        go.transform.localPosition = pos;
        go.SetActive(active);
        return go;
    }

    static RectTransform Rt(GameObject go)
    {
        return go.GetComponent<RectTransform>();
    }

    static CanvasGroup Panel(string name, Component parent)
    {
        return Ui(name, parent, false).AddComponent<CanvasGroup>();
    }

    static Image Img(string name, Component parent, bool active)
    {
        return Ui(name, parent, active).AddComponent<Image>();
    }

    static Text Txt(string name, Component parent)
    {
        return Ui(name, parent).AddComponent<Text>();
    }

    static AudioSource Clip(string name, Component parent)
    {
        var a = Obj(name, parent).AddComponent<AudioSource>();
        a.clip = AudioClip.Create(name, 44100, 1, 44100, false);
        return a;
    }

    static AudioSource[] Clips(string prefix, Component parent, int n)
    {
        var a = new AudioSource[n];
        for (int i = 0; i < n; i++)
        {
            a[i] = Clip(prefix + i, parent);
        }
        return a;
    }

    static BoxCollider Box(GameObject go, float x, float y, float z, bool trigger)
    {
        var b = go.AddComponent<BoxCollider>();
        b.size = new Vector3(x, y, z);
        b.isTrigger = trigger;
        return b;
    }

    static GameObject Figure(string name, Component parent, float z)
    {
        var f = Obj(name, parent, 0, 0, z, 0, 90);
        f.tag = "Player";
        f.AddComponent<Animator>();
        f.AddComponent<NavMeshAgent>();
        f.AddComponent<charController>();
        Box(f, 0.5f, 2, 0.5f, false);
        f.SetActive(false);
        return f;
    }

    static Transform Avatar(string name, Component parent)
    {
        var go = Obj(name, parent);
        go.tag = "Player";
        Box(go, 1, 2, 1, false);
        go.SetActive(false);
        return go.transform;
    }

    static Vector3 Ring(float deg, float r)
    {
        return Quaternion.Euler(0, 0, deg) * new Vector3(r, 0, 0);
    }

    static void SetField(object o, string name, object value)
    {
        o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
    }
}

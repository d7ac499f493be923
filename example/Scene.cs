// The editor's part: the game's one scene, built in code as a scene file would hold it.
using System;
using DigitalRuby.LightningBolt;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Components go to the GameObject constructor, and the position is set before the optional
    /// parent.
    /// </summary>
    static GameObject Obj(string name, Vector3 position, GameObject parent = null, params Type[] components)
    {
        var g = new GameObject(name, components);
        g.transform.position = position;
        if (parent != null) g.transform.SetParent(parent.transform);
        return g;
    }

    static T Add<T>(GameObject g) where T : Component => g.AddComponent<T>();

    /// <summary>
    /// A Text on a new object with a RectTransform at the origin, empty unless text is given.
    /// </summary>
    static Text Label(string name, GameObject parent = null, string text = "")
    {
        Text t = Add<Text>(Obj(name, Vector3.zero, parent, typeof(RectTransform)));
        t.text = text;
        return t;
    }

    /// <summary>
    /// Deactivates the object and returns it, so the call can wrap another. The host's Find still
    /// reaches hidden objects through Engine.objects.
    /// </summary>
    static GameObject Hidden(GameObject g)
    {
        g.SetActive(false);
        return g;
    }

    static GameObject Static(string name, Vector3 position, Vector3 scale)
    {
        GameObject g = Obj(name, position);
        g.transform.localScale = scale;
        Add<BoxCollider>(g);
        return g;
    }

    /// <summary>
    /// Adds the Rigidbody before the BoxCollider and returns the collider, so a caller can disable
    /// it, as Coin does. Only the bullet turns gravity off.
    /// </summary>
    static BoxCollider Body(GameObject g, Vector3 center, Vector3 size, bool gravity = true)
    {
        Add<Rigidbody>(g).useGravity = gravity;
        BoxCollider box = Add<BoxCollider>(g);
        box.center = center;
        box.size = size;
        return box;
    }

    /// <summary>
    /// A null click adds no listener; MakeItem adds its own afterwards.
    /// </summary>
    static Button Button(string name, Action click, GameObject parent = null)
    {
        Button b = Add<Button>(Obj(name, Vector3.zero, parent, typeof(RectTransform)));
        if (click != null) b.onClick.AddListener(() => click());
        return b;
    }

    public static void Build()
    {
        // The soldier comes first: the other scripts read it in their Start.
        GameObject soldier = Obj("soldier", new Vector3(0, 3, 0));
        Character cha = Add<Character>(soldier);
        script2 scri = Add<script2>(soldier);
        Add<Quit>(soldier);
        Body(soldier, new Vector3(0, 1, 0), new Vector3(1, 2, 1));
        Add<Animator>(soldier);
        // Read after Body, since Body is what adds the Rigidbody.
        cha.rb = soldier.GetComponent<Rigidbody>();

        // The ground is 700 by 400, centred at x 220, z 75. Its top at y 0 therefore spans x -130
        // to 570 and z -125 to 275.
        Static("Ground", new Vector3(220, -0.5f, 75), new Vector3(700, 1, 400));
        // The lava's top sits at y 0.1, just above the ground.
        Static("Lava", new Vector3(-30, -0.4f, 60), new Vector3(10, 1, 10));
        // The four walls enclose the square x -15 to 15, z -75 to -35, where the rival is placed.
        Static("Wall", new Vector3(0, 2, -35), new Vector3(30, 4, 1));
        Static("Wall", new Vector3(0, 2, -75), new Vector3(30, 4, 1));
        Static("Wall", new Vector3(-15, 2, -55), new Vector3(1, 4, 40));
        Static("Wall", new Vector3(15, 2, -55), new Vector3(1, 4, 40));

        // Aimed at the soldier's start at (0, 3, 0).
        GameObject cameraObject = Obj("Main Camera", new Vector3(0, 4, -7));
        cameraObject.tag = "MainCamera";
        cha.camera = Add<Camera>(cameraObject);
        MainCamera mainCamera = Add<MainCamera>(cameraObject);
        mainCamera.target = soldier.transform;
        mainCamera.camera_setting = 2;
        cameraObject.transform.LookAt(soldier.transform.position);

        // The tiger's selfish toggle is a separate object, TigerSelfish, which commands can reach
        // by name.
        GameObject tigerObject = Obj("MyTiger", new Vector3(5, 1, 0));
        MyTiger tiger = Add<MyTiger>(tigerObject);
        tiger.main_char = soldier;
        Add<Animator>(tigerObject);
        Body(tigerObject, new Vector3(0, 0.5f, 0), new Vector3(1, 1, 2));
        tiger.tiger_toggle_selfish = Add<Toggle>(Obj("TigerSelfish", Vector3.zero, null, typeof(RectTransform)));

        foreach (string bolt in new[] { "LightningBolt", "LightningBolt2", "LightningBolt3" })
            Add<LightningBoltScript>(Obj(bolt, Vector3.zero)).StartObject = soldier;

        // HUD
        cha.text_hp = Label("HP");
        cha.text_mp = Label("MP");
        cha.text_exp = Label("EXP");
        cha.text_lvl = Label("Lvl");
        cha.hp_bar = (RectTransform)Obj("HPBar", Vector3.zero, null, typeof(RectTransform)).transform;
        cha.mp_bar = (RectTransform)Obj("MPBar", Vector3.zero, null, typeof(RectTransform)).transform;
        cha.exp_bar = (RectTransform)Obj("EXPBar", Vector3.zero, null, typeof(RectTransform)).transform;
        // Attribute labels in order: level, max HP, max MP, attack, defense.
        cha.attributes_text = new[] { Label("LvlAttribute"), Label("HPMaxAttribute"), Label("MPMaxAttribute"), Label("AttackAttribute"), Label("DefenseAttribute") };
        cha.chat_name = Add<InputField>(Obj("ChatName", Vector3.zero, null, typeof(RectTransform)));
        cha.chat_field = Add<InputField>(Obj("ChatField", Vector3.zero, null, typeof(RectTransform)));
        scri.friend_field = Add<InputField>(Obj("FriendField", Vector3.zero, null, typeof(RectTransform)));
        // The game-over panel starts hidden. Its Respawn child calls respawn and then hides the
        // panel again.
        cha.gameoverpanel = Hidden(Obj("GameOver", Vector3.zero, null, typeof(RectTransform)));
        Button("Respawn", () => { cha.respawn(); cha.gameoverpanel.SetActive(false); }, cha.gameoverpanel);
        // The enemy, tooltip, cage, level QR and Satoshi panels all start hidden.
        scri.enemy_field = Hidden(Obj("EnemyField", Vector3.zero, null, typeof(RectTransform)));
        Label("EnemyText", scri.enemy_field);
        scri.tooltippanel = Hidden(Obj("Tooltip", Vector3.zero, null, typeof(RectTransform)));
        Label("TooltipText", scri.tooltippanel);
        scri.cage = Hidden(Obj("Cage", Vector3.zero, null, typeof(RectTransform)));
        scri.new_lvl_qr = Hidden(Obj("LvlQR", Vector3.zero, null, typeof(RectTransform)));
        scri.satoshi = Hidden(Obj("Satoshi", Vector3.zero, null, typeof(RectTransform)));
        // The text starts at 1/80 and 1/16, matching the two counters set to 1 below.
        scri.minotaur_display = Label("MinotaurDisplay", null, "Minotaurs: 1/80\nSpiders:    1/16");
        scri.minotaur_counter = 1;
        scri.spider_counter = 1;
        scri.m_MyAudioSource = Add<AudioSource>(Obj("Music", Vector3.zero));

        Button("Hold Position", cha.changeHoldPosition);
        Button("Auto Shoot", cha.changeAutoShoot);
        Button("Invincible", cha.changeInvincible);
        Button("Non Aggressive", cha.changeMonsterNonAggressive);

        // The bullet template and the skill effects.
        GameObject bulletObject = Obj("Bullet", new Vector3(0, 50, -300));
        // The bullet template sits far off at (0, 50, -300) with no gravity. The soldier and the
        // rival share it as dummy_bullet.
        Bullet bullet = Add<Bullet>(bulletObject);
        bullet.gameobject = bulletObject;
        bullet.mainchar = soldier;
        bullet.dummy_check = true;
        Body(bulletObject, Vector3.zero, new Vector3(0.2f, 0.2f, 0.2f), false);
        bullet.rb = bulletObject.GetComponent<Rigidbody>();
        cha.dummy_bullet = bulletObject;
        cha.particle1 = Add<ParticleSystem>(Obj("Particle1", Vector3.zero));
        // Twenty slots, of which only the first holds a particle system.
        cha.fireshot_particle = new ParticleSystem[20];
        cha.fireshot_particle[0] = Add<ParticleSystem>(Obj("FireShotParticle", new Vector3(0, 50, -300)));
        cha.meteor_object = Hidden(Obj("MeteorStone", Vector3.zero));
        cha.fireball_sound = new AudioClip();

        // Inventory and skills.
        GameObject inventory = Obj("InventoryPanel", Vector3.zero, null, typeof(RectTransform));
        GameObject shortcuts = Obj("ShortcutBar", Vector3.zero, null, typeof(RectTransform));
        // The gun goes on the shortcut bar with no script2, so clicking it does not update the
        // slots.
        Item gun = MakeItem("Gun", "Gun", shortcuts, cha, null);
        // Potions get a RawImage, a CanvasGroup and a DragHandler on the item itself. The host's
        // click checks only children for blockers, so this RawImage does not stop the click.
        foreach (string potion in new[] { "hp1", "hp2", "hp3", "mp1", "mp2", "mp3" })
        {
            Item item = MakeItem(potion, potion, inventory, cha, scri);
            Add<RawImage>(item.gameObject);
            Add<CanvasGroup>(item.gameObject);
            Add<DragHandler>(item.gameObject);
        }
        cha.hp1 = cha.hp2 = cha.hp3 = cha.mp1 = cha.mp2 = cha.mp3 = 3;
        // Skills sit on the shortcut bar. Only Meteor gets its minimum_lvl, cooldown, time_to_use
        // and max_distance set here: 10, 8, 1.5 and 20.
        cha.fireshot_skill = MakeSkill("FireShot", "Fireshot", shortcuts, cha);
        cha.lightning_skill = MakeSkill("Lightning", "Lightning", shortcuts, cha);
        cha.firebomb_skill = MakeSkill("FireBomb", "Firebomb", shortcuts, cha);
        cha.meteor_skill = MakeSkill("Meteor", "Meteor", shortcuts, cha);
        cha.meteor_skill.minimum_lvl = 10;
        cha.meteor_skill.cooldown = 8f;
        cha.meteor_skill.time_to_use = 1.5f;
        cha.meteor_skill.max_distance = 20;
        // Each upgrade button shows its skill through display_skill.
        Button("Upgrade FireShot", cha.fireshot_skill.display_skill);
        Button("Upgrade Lightning", cha.lightning_skill.display_skill);
        Button("Upgrade FireBomb", cha.firebomb_skill.display_skill);
        Button("Upgrade Meteor", cha.meteor_skill.display_skill);
        // Labels of the upgrade panel; SkillUpgradeButton gets no listener here.
        foreach (string text in new[] { "SkillName", "SkillLvl", "OldAtt", "OldMP", "NewLvl", "NewAtt", "NewMP", "SkillUpgradeText" })
            Label(text);
        Button("SkillUpgradeButton", null);

        // Options.
        Options("Shortcuts", shortcuts, true);
        // Shortcuts and Inventory each govern a panel and start pressed. The other options hold no
        // element, and of those only Normal View starts pressed.
        Options("Inventory", inventory, true);
        Options("ClickGround", null, false);
        Options("Mobile", null, false);
        Options("First Person", null, false);
        Options("Normal View", null, true);
        Options("Free Camera", null, false);
        // The listener ignores the new value and calls change_audio on each change.
        Slider slider = Add<Slider>(Obj("MusicSlider", Vector3.zero, null, typeof(RectTransform)));
        mainCamera.musicSlider = slider;
        slider.onValueChanged.AddListener(value => mainCamera.change_audio());

        // Monsters: one of each type, three sheep, and the rival in its walled arena.
        foreach (string type in new[] { "Sheep", "Sheep", "Sheep", "Rabbit", "Penguin", "Monkey", "Pig", "Bear", "Spider", "Tiger", "Minotaur" })
        {
            // There are eleven monsters, all made at (0, 1, 0) with one Penguin script and a type
            // string. Only Spider, Tiger and Minotaur get an Animator. Each object is named after
            // its type, so Find on Sheep gives the first sheep.
            GameObject g = Obj(type, new Vector3(0, 1, 0));
            Penguin monster = Add<Penguin>(g);
            monster.type = type;
            monster.main_char = soldier;
            monster.gameobject = g;
            Body(g, new Vector3(0, 1, 0), new Vector3(2, 3, 2));
            monster.rb = g.GetComponent<Rigidbody>();
            Add<MeshRenderer>(g);
            if (type == "Spider" || type == "Tiger" || type == "Minotaur") Add<Animator>(g);
            monster.hp_pane = Pane(g, "Pane");
            monster.hp_pane2 = Pane(g, "Pane2");
        }
        // The rival stands inside the walled arena with 10 HP. Its two panes serve both as text1
        // and text2 and as the HP panes. It gets a BoxCollider but no Rigidbody.
        GameObject rivalObject = Obj("Rival", new Vector3(0, 0.5f, -60));
        Rival rival = Add<Rival>(rivalObject);
        rival.type = "Soldier";
        rival.soldier = soldier;
        rival.main_char = soldier;
        rival.gameobject = rivalObject;
        rival.dummy_bullet = bulletObject;
        rival.hp = rival.hp_max = 10;
        rival.text1 = Pane(rivalObject, "Pane");
        rival.text2 = Pane(rivalObject, "Pane2");
        rival.hp_pane = rival.text1;
        rival.hp_pane2 = rival.text2;
        BoxCollider rivalBox = Add<BoxCollider>(rivalObject);
        rivalBox.center = new Vector3(0, 1, 0);
        rivalBox.size = new Vector3(1, 3, 1);
        bullet.rival = rivalObject;

        Add<Apple>(Static("Apple", new Vector3(20, 0.5f, 10), new Vector3(1, 1, 1)));
        Add<Apple>(Static("Apple", new Vector3(-20, 0.5f, 10), new Vector3(1, 1, 1)));

        // Shops, coins and the rest.
        Shop("Sheep", "sheep");
        // Each shop names its objects from the prefix, such as Sheep Add, Sheep Remove, Sheep
        // Count and Sheep Cost. Its buttons get no listener here.
        Shop("Apple", "apple");
        // The Bitcoin sits near the start; the plain coin lies far out at z 200.
        Coin("Bitcoin", new Vector3(-10, 1, 20), true);
        Coin("Coin", new Vector3(25, 1, 200), false);
        // The ball starts at the rival's position and weighs 1000, with gravity on.
        GameObject ballObject = Obj("Ball", rivalObject.transform.position);
        BallEnemy ball = Add<BallEnemy>(ballObject);
        ball.start_character = rivalObject;
        ball.character = soldier;
        Body(ballObject, Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f));
        ballObject.GetComponent<Rigidbody>().mass = 1000;
        GameObject boxObject = Obj("Box", new Vector3(30, 0.5f, 0));
        Box1 box = Add<Box1>(boxObject);
        box.box = boxObject;
        box.received_pane = Obj("Received", Vector3.zero, boxObject, typeof(RectTransform));
        // The host's show command prints this renderer's material and marks a running
        // WebCamTexture as playing.
        GameObject webcam = Obj("Webcam", new Vector3(0, 5, 40));
        Add<MeshRenderer>(webcam);
        Add<DisplayWebcam>(webcam);
        GameObject highlight = Obj("Highlight", Vector3.zero, null, typeof(RectTransform));
        HighlightPanel panel = Add<HighlightPanel>(highlight);
        Add<RawImage>(highlight);
        Add<Button>(highlight).onClick.AddListener(panel.click);
        Add<OnHover>(Obj("GUI", Vector3.zero));
        Add<MainCanvas>(Obj("Canvas", Vector3.zero, null, typeof(RectTransform)));
        Add<CarMove>(Obj("Car", new Vector3(-40, 0.5f, -20)));
    }

    /// <summary>
    /// Builds a clickable item: a Button under the parent, an Item, a Text child and a hidden
    /// Blocker child with a RawImage. While the blocker is shown and takes the pointer, the host's
    /// click command skips the button.
    /// </summary>
    static Item MakeItem(string objectName, string itemName, GameObject parent, Character cha, script2 scri)
    {
        Button button = Button(objectName, null, parent);
        Item item = Add<Item>(button.gameObject);
        // The item name can differ from the object name: the FireShot object holds Fireshot.
        item.name = itemName;
        item.text = Label(objectName + " Text", button.gameObject);
        item.blocker = Hidden(Obj(objectName + " Blocker", Vector3.zero, button.gameObject, typeof(RectTransform), typeof(RawImage)));
        // A click uses the item, then updates the slots only for items given a script2, which are
        // the potions.
        button.onClick.AddListener(() =>
        {
            cha.use_item(item);
            if (scri != null) scri.update_slots();
        });
        return item;
    }

    /// <summary>
    /// A skill is an item with an EventTriggerScript and a second hidden child, the LvlBlocker.
    /// </summary>
    static Item MakeSkill(string objectName, string itemName, GameObject parent, Character cha)
    {
        Item item = MakeItem(objectName, itemName, parent, cha, null);
        Add<EventTriggerScript>(item.gameObject);
        item.lvl_blocker = Hidden(Obj(objectName + " LvlBlocker", Vector3.zero, item.gameObject, typeof(RectTransform), typeof(RawImage)));
        return item;
    }

    /// <summary>
    /// Options_Buttons receives the button, the element it governs (which may be null) and its
    /// starting pressed state.
    /// </summary>
    static void Options(string name, GameObject element, bool pressed)
    {
        Button button = Button(name, null);
        Options_Buttons options = Add<Options_Buttons>(button.gameObject);
        options.button = button;
        options.UI_Element = element;
        options.pressed = pressed;
    }

    // A monster's HP text: a Text in a panel in a canvas with a CanvasGroup.
    static Text Pane(GameObject monster, string name)
    {
        // Each pane makes three objects, the Canvas, the Panel and the Text, nested in that order
        // under the monster. Every monster uses the same names.
        GameObject canvas = Obj(name + " Canvas", Vector3.zero, monster, typeof(RectTransform));
        Add<CanvasGroup>(canvas);
        return Label(name, Obj(name + " Panel", Vector3.zero, canvas, typeof(RectTransform)));
    }

    static void Shop(string prefix, string thing)
    {
        QrShield shop = Add<QrShield>(Obj(prefix + " Shop", Vector3.zero, null, typeof(RectTransform)));
        shop.thing = thing;
        shop.add = Button(prefix + " Add", null);
        shop.substract = Button(prefix + " Remove", null);
        shop.penguins = Label(prefix + " Count", null, "0");
        shop.cost = Label(prefix + " Cost", null, "0");
    }

    /// <summary>
    /// The coin's collider is disabled at once through the collider Body returns; its Rigidbody
    /// stays and is stored.
    /// </summary>
    static void Coin(string name, Vector3 position, bool btc)
    {
        GameObject g = Obj(name, position);
        Bitcoin coin = Add<Bitcoin>(g);
        coin.btc = btc;
        coin.gameobject = g;
        Body(g, Vector3.zero, new Vector3(1, 1, 1)).enabled = false;
        coin.rb = g.GetComponent<Rigidbody>();
        Add<AudioSource>(g);
    }
}

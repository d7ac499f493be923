/*
 * Each check starts a fresh game through Play, drives it with the host's text commands and held
 * keys, then reads the soldier, HUD texts and other objects by name. Nearly all begin with Login.
 * The expected numbers follow from the scene's layout and from the game's rules, worked through in
 * the comments below.
 */
using UnityEngine;
using Xunit;

// One short test a job of DESIGN.md, played through the scene and the commands.
public class JobTests
{
    static Transform Me => Play.Soldier.transform;

    [Fact]
    public void Job01_Login_with_a_name_then_the_keys_work()
    {
        // Before login, return is pressed and released and w is held for a second, yet the
        // nickname stays empty and the soldier stays at z 0. After Login the same key moves it.
        var p = new Play("key return down", "wait 0.1", "key return up").Key("w", 1);
        Assert.Equal("", Play.Scri.nickname);
        Assert.Equal(0, Me.position.z, 3);
        p.Login().Key("w", 1);
        Assert.Equal("Ann", Play.Scri.nickname);
        Assert.True(Me.position.z > 5);
        Assert.Equal(80, Play.Soldier.meteor_skill.mp);
    }

    [Fact]
    public void Job02_Walk_turn_and_sprint()
    {
        var p = new Play().Login().Key("w", 1);
        // One second of w covers 7.5 units.
        Assert.Equal(7.5f, Me.position.z, 1);
        p.Key("d", 1);
        Assert.Equal(90, Me.eulerAngles.y, 0);
        // With keys swapped, d turns the soldier back to 0; the modulo also accepts 360.
        p.Do("set soldier script2 keys_swapped true").Key("d", 1);
        Assert.Equal(0, Me.eulerAngles.y % 360, 0);
        // With space held and speed_boost 5, one second of up adds 22.5, three times the walk.
        p.Do("set soldier script2 speed_boost 5", "key space down").Key("up", 1);
        Assert.Equal(7.5f + 22.5f, Me.position.z, 1);
    }

    [Fact]
    public void Job03_Regeneration_and_the_HUD()
    {
        new Play().Login().Do("set soldier Character hp 5", "set soldier Character mp 2", "wait 5.1");
        // Over 5.1 s, HP goes from 5 to 6 and MP from 2 to 3. The bar is 293 wide at full HP, so
        // at 6 of 25 it is 293 × 6 / 25 = 70.32.
        Assert.Equal("6 / 25", Play.Text("HP"));
        Assert.Equal("3 / 20", Play.Text("MP"));
        Assert.Equal(293f * 6 / 25, Play.Soldier.hp_bar.sizeDelta.x, 2);
    }

    [Fact]
    public void Job04_Experience_and_levels()
    {
        // With testing_phase on, each j press raises one level: one press gives level 2, five show
        // the cage, and nine reach level 10 and the QR.
        var p = new Play().Login().Do("set soldier script2 testing_phase true").Key("j", 0.1f);
        Character cha = Play.Soldier;
        Assert.Equal(2, cha.lvl);
        Assert.Equal(13.8f, cha.attack, 2);
        Assert.Equal(33, cha.hp_max);
        // Attack 13.8 shows as 13, without its fraction.
        Assert.Equal("Attack: 13", Play.Text("AttackAttribute"));
        Assert.Equal(2, Play.Get<MyTiger>("MyTiger").lvl);
        for (int i = 0; i < 4; i++) p.Key("j", 0.1f);
        Assert.True(Play.Shown("Cage"));
        Assert.False(Play.Shown("LvlQR"));
        for (int i = 0; i < 4; i++) p.Key("j", 0.1f);
        Assert.Equal(10, cha.lvl);
        Assert.True(Play.Shown("LvlQR"));
    }

    [Fact]
    public void Job05_Potions()
    {
        var p = new Play().Login();
        Assert.Equal("3", Play.Text("hp1 Text"));
        // With hp1 at 0, clicking hp2 fills HP to the maximum of 25 and uses one hp2.
        p.Do("set soldier Character hp 5", "set soldier Character hp1 0", "click hp2");
        Assert.Equal(25, Play.Soldier.hp);
        Assert.Equal("2", Play.Text("hp2 Text"));
        p.Do("set soldier Character mp 1", "click mp2");
        Assert.Equal(20, Play.Soldier.mp);
        // The next hp2 click changes nothing until wait 1.6 has passed; hp1 is empty. After the
        // wait, hp2 works again and leaves 1.
        p.Do("set soldier Character hp 5", "click hp2", "click hp1");
        Assert.Equal(5, Play.Soldier.hp);
        Assert.Equal(2, Play.Soldier.hp2);
        p.Do("wait 1.6", "click hp2");
        Assert.Equal(25, Play.Soldier.hp);
        Assert.Equal("1", Play.Text("hp2 Text"));
    }

    [Fact]
    public void Job06_The_gun_shoots_the_target_Auto_Shoot_picks()
    {
        // At z 100 with Auto Shoot on, the soldier has a target within 5.5 s. Its HP pane ends
        // with HP: current/max, and EnemyText shows the same text.
        var p = new Play().Login().Do("wait 8", "set soldier Transform position 0,0,100", "click \"Auto Shoot\"", "wait 5.5");
        Penguin target = Play.Soldier.sc1_target;
        Assert.NotNull(target);
        int hp = target.hp;
        p.Do("wait 2.5");
        Assert.True(target.hp < hp);
        Assert.EndsWith("HP: " + target.hp + "/" + target.hp_max, target.hp_pane.text);
        Assert.Equal(target.hp_pane.text, Play.Text("EnemyText"));
        p.Do("wait 15");
        Assert.True(Play.Soldier.exp > 0);
    }

    /// <summary>
    /// Writes a position as x,y,z, the form the set command parses for a Vector3.
    /// </summary>
    static string At(Vector3 v) => $"{v.x},{v.y},{v.z}";

    [Fact]
    public void Job07_Fireshot_costs_mp_cools_down_and_hits_on_arrival()
    {
        var p = new Play().Login().Do("set soldier Character invincible true", "wait 1");
        Penguin minotaur = Play.Get<Penguin>("Minotaur");
        int hp = minotaur.hp, mp = Play.Soldier.mp_max;
        // At level 1, FireShot costs nothing and shows no particle. After two level-ups, two quick
        // clicks cost 7 MP in all. Damage is a squared over a plus 120, truncated, where a is the
        // attack plus 14: for a = 30 that is 900 / 150 = 6.
        p.Do("set soldier Transform position " + At(new Vector3(minotaur.transform.position.x, 0, minotaur.transform.position.z - 15)), "set soldier script2 enemy_selected Minotaur", "click FireShot", "wait 0.1");
        Assert.Equal(mp, Play.Soldier.mp);
        Assert.False(Play.Shown("FireShotParticle(Clone)"));
        p.Do("set soldier script2 testing_phase true", "key j down", "wait 0.1", "key j up", "wait 0.1", "key j down", "wait 0.1", "key j up", "wait 0.1");
        mp = Play.Soldier.mp_max;
        p.Do("set soldier Character mp " + mp, "click FireShot", "click FireShot");
        Assert.Equal(mp - 7, Play.Soldier.mp);
        Assert.True(Play.Shown("FireShotParticle(Clone)"));
        p.Do("wait 1.5");
        Assert.False(Play.Shown("FireShotParticle(Clone)"));
        float a = Play.Soldier.attack + 14;
        Assert.Equal(hp - (int)(a * a / (a + 120)), minotaur.hp);
    }

    [Fact]
    public void Job08_Toggles()
    {
        // Hold Position keeps the soldier within 0.3 of its start while w is held.
        var p = new Play().Login().Do("click \"Hold Position\"").Key("w", 1);
        Assert.True(Me.position.z < 0.3f);
        Penguin rabbit = Play.Get<Penguin>("Rabbit");
        // Non Aggressive keeps HP at 25 three units from the rabbit. With Invincible, HP 2 drops
        // to 1 and the soldier is not dead.
        p.Do("click \"Hold Position\"", "click \"Non Aggressive\"", "set soldier Transform position " + At(rabbit.transform.position + new Vector3(0, 0, -3)), "wait 4");
        Assert.Equal(25, Play.Soldier.hp);
        p.Do("click \"Non Aggressive\"", "click Invincible", "set soldier Character hp 2", "wait 4");
        Assert.Equal(1, Play.Soldier.hp);
        Assert.False(Play.Soldier.dead);
        p.Do("click \"Auto Shoot\"", "wait 5");
        Assert.NotNull(Play.Soldier.sc1_target);
    }

    [Fact]
    public void Job09_Click_the_ground_to_walk_there_A_stops()
    {
        // With ClickGround on, a left click at 640, 360 carries the soldier more than 10 units in
        // 2 s. A brief a press then stops it: less than 0.6 further in the next second.
        var p = new Play().Login().Do("click ClickGround", "wait 1", "point 640 360", "mouse 0 down", "wait 0.1", "mouse 0 up", "wait 2");
        float z = Me.position.z;
        Assert.True(z > 10);
        p.Key("a", 0.04f).Do("wait 1");
        Assert.True(Me.position.z - z < 0.6f);
    }

    [Fact]
    public void Job10_Monsters_leave_the_enclosure_and_chase_the_soldier()
    {
        var p = new Play().Login();
        Penguin rabbit = Play.Get<Penguin>("Rabbit");
        // The rabbit starts with 40 HP and not free. By 12 s it is free and still at z 125 or
        // less.
        Assert.Equal(40, rabbit.hp);
        Assert.False(rabbit.free);
        p.Do("wait 12");
        Assert.True(rabbit.free);
        Assert.True(rabbit.transform.position.z <= 125);
        p.Do("set soldier Transform position " + At(rabbit.transform.position + new Vector3(0, 0, -10)), "wait 4");
        Assert.Equal(Me, rabbit.target);
        Assert.True(Play.Soldier.hp < 25);
    }

    [Fact]
    public void Job11_The_rival_shoots_the_soldier_in_its_arena_and_dies_of_its_bullets()
    {
        // Inside the arena, the rival turns to yaw 0, toward the soldier at larger z, and hits
        // twice for 2 in 2.9 s. Auto Shoot then kills it within 18 s, which hides it.
        var p = new Play().Login().Do("click Invincible", "set soldier Transform position 0,0,-45", "wait 2.9");
        Assert.Equal(0, Play.Get<Rival>("Rival").transform.eulerAngles.y, 0);
        Assert.Equal(25 - 2 * 2, Play.Soldier.hp);
        p.Do("click \"Auto Shoot\"", "wait 18");
        Assert.False(Play.Shown("Rival"));
    }

    [Fact]
    public void Job12_Death_by_a_fall_and_respawn()
    {
        // x 600 lies past the ground's edge at 570, so the soldier falls and dies within 4 s.
        // Respawn restores 25 HP at x 0 and hides GameOver.
        var p = new Play().Login().Do("set soldier Transform position 600,5,0", "wait 4");
        Assert.True(Play.Soldier.dead);
        Assert.True(Play.Shown("GameOver"));
        p.Do("click Respawn", "wait 0.1");
        Assert.False(Play.Shown("GameOver"));
        Assert.Equal(25, Play.Soldier.hp);
        Assert.Equal(0, Me.position.x, 3);
    }

    [Fact]
    public void Job13_The_free_tiger_follows_and_attacks_and_grows()
    {
        // Once free, the tiger stays within 10 of the walking soldier. Made selfish and placed 5
        // from the rabbit, it damages the rabbit, and one level-up scales it to 1.1.
        var p = new Play().Login().Do("set MyTiger MyTiger free true").Key("w", 3).Do("wait 3");
        Transform tiger = Play.Get<MyTiger>("MyTiger").transform;
        Assert.True(Vector3.Distance(tiger.position, Me.position) < 10);
        Penguin rabbit = Play.Get<Penguin>("Rabbit");
        p.Do("wait 5", "set TigerSelfish Toggle isOn true", "set soldier Transform position 0,0,0", "set MyTiger Transform position " + At(rabbit.transform.position + new Vector3(0, 0, -5)), "wait 6");
        Assert.True(rabbit.hp < 40);
        p.Do("set soldier script2 testing_phase true").Key("j", 0.1f);
        Assert.Equal(1.1f, tiger.localScale.x, 3);
    }
}

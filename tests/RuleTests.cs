/*
 * Tests the formulas and branches under the game's jobs. It calls game methods directly on the
 * scene's components and steers the scene with Play commands. Helpers reach the soldier and
 * monsters by object name and format positions as the x,y,z text that set commands take. They
 * raise the soldier's level by pressing J with testing_phase on.
 */
using UnityEngine;
using Xunit;

// The rules and branches that jobs 1 to 13 rest on.
public class RuleTests
{
    static Character Cha => Play.Soldier;
    static Penguin Monster(string name) => Play.Get<Penguin>(name);
    /// <summary>
    /// (1.5, 0, -45) becomes "1.5,0,-45".
    /// </summary>
    static string At(Vector3 v) => $"{v.x},{v.y},{v.z}";

    /// <summary>
    /// Each press is a full Key cycle: down, 0.1 s, up, then 0.04 s.
    /// </summary>
    static Play LevelUp(Play p, int times)
    {
        p.Do("set soldier script2 testing_phase true");
        for (int i = 0; i < times; i++) p.Key("j", 0.1f);
        return p;
    }

    [Fact]
    public void The_soldier_takes_the_rounded_up_damage_unless_star_or_invincible()
    {
        // Starting from hp 25, the sheep's own attack costs 6, and attack 10 costs 4. With
        // star_counter 1 the next hit costs nothing. While invincible, a hit at hp 3 leaves 1. The
        // next hit without invincibility leaves 0, sets dead and shows GameOver.
        new Play().Login();
        Penguin sheep = Monster("Sheep");
        Cha.get_damage(sheep);
        Assert.Equal(25 - 6, Cha.hp);
        sheep.attack = 10;
        Cha.get_damage(sheep);
        Assert.Equal(19 - 4, Cha.hp);
        Play.Scri.star_counter = 1;
        Cha.get_damage(sheep);
        Assert.Equal(15, Cha.hp);
        Play.Scri.star_counter = 0;
        Cha.invincible = true;
        Cha.hp = 3;
        Cha.get_damage(sheep);
        Assert.Equal(1, Cha.hp);
        Cha.invincible = false;
        Cha.get_damage(sheep);
        Assert.Equal(0, Cha.hp);
        Assert.True(Cha.dead);
        Assert.True(Play.Shown("GameOver"));
    }

    [Fact]
    public void Rival_bullets_cost_2_and_a_thirtieth_of_max_hp_and_nothing_under_a_star()
    {
        // At z = -45, 1.9 s of rival fire costs 4, that is 2 + 60/30. A star then prevents any
        // loss over the next 3 s.
        var p = new Play().Login().Do("set soldier Character hp_max 60", "set soldier Character hp 60", "set soldier Transform position 0,0,-45", "wait 1.9");
        Assert.Equal(60 - 4, Cha.hp);
        p.Do("set soldier script2 star_counter 1", "wait 3");
        Assert.Equal(56, Cha.hp);
    }

    [Fact]
    public void Monsters_take_the_attack_formula_and_the_tiger_marks_its_hits()
    {
        new Play().Login();
        Penguin sheep = Monster("Sheep"), rival = Monster("Rival");
        // A hit of 12 costs the sheep 5 and returns false because it survives. With 0.99 as the
        // second argument, the same hit also records 5 in got_shot[1]. A killing hit returns true
        // and gives the soldier 2 exp.
        Assert.False(sheep.damage(12, 1));
        Assert.Equal(20 - 5, sheep.hp);
        sheep.damage(12, 0.99f);
        Assert.Equal(10, sheep.hp);
        Assert.Equal(5, sheep.got_shot[1]);
        rival.damage(500, 0.99f);
        Assert.Equal(9, rival.hp);
        Assert.True(sheep.damage(100, 1));
        Assert.Equal(2, Cha.exp);
    }

    [Fact]
    public void Levels_come_at_the_thresholds()
    {
        new Play().Login();
        // Level 1 needs 36 exp and level 2 needs 72. Reaching a threshold resets the bar, so 35 +
        // 1 gives 0/72.
        Cha.update_exp(35);
        Assert.Equal(1, Cha.lvl);
        Assert.Equal("35/36", Play.Text("EXP"));
        Cha.update_exp(1);
        Assert.Equal(2, Cha.lvl);
        Assert.Equal("0/72", Play.Text("EXP"));
        Cha.update_exp(71);
        Assert.Equal(2, Cha.lvl);
        Cha.update_exp(1);
        Assert.Equal(3, Cha.lvl);
        Assert.Equal("Lvl:3", Play.Text("Lvl"));
    }

    [Fact]
    public void Too_far_the_soldier_walks_up_and_then_casts()
    {
        // The soldier is placed 60 units on -z from the Minotaur. After 0.5 s no mana is spent and
        // the soldier faces y = 0, toward +z. After another 4 s the 7 mana is spent and the
        // soldier stands 20 to 31 units away.
        var p = LevelUp(new Play().Login(), 2).Do("click Invincible", "wait 2");
        Vector3 m = Monster("Minotaur").transform.position;
        int mp = Cha.mp;
        p.Do("set soldier Transform position " + At(new Vector3(m.x, 0, m.z - 60)), "set soldier script2 enemy_selected Minotaur", "click FireShot", "wait 0.5");
        Assert.Equal(mp, Cha.mp);
        Assert.Equal(0, Cha.transform.eulerAngles.y, 0);
        p.Do("wait 4");
        Assert.Equal(mp - 7, Cha.mp);
        Assert.InRange(Vector3.Distance(Cha.transform.position, Monster("Minotaur").transform.position), 20, 31);
    }

    [Fact]
    public void Skills_lightning_chains_firebomb_waits_meteor_falls_and_levels_unblock()
    {
        var p = new Play().Login();
        // Two level-ups remove FireShot's blocker but not Lightning's. Seven more level-ups come
        // before the chain test.
        Assert.True(Play.Shown("FireShot LvlBlocker"));
        LevelUp(p, 2);
        Assert.False(Play.Shown("FireShot LvlBlocker"));
        Assert.True(Play.Shown("Lightning LvlBlocker"));
        LevelUp(p, 7).Do("click Invincible", "wait 2");
        Penguin minotaur = Monster("Minotaur"), rabbit = Monster("Rabbit"), penguin = Monster("Penguin");
        Vector3 m = minotaur.transform.position;
        int hp = minotaur.hp;
        // The Rabbit is placed 5 units and the Penguin 12 units to the Minotaur's +x side.
        // Lightning picks them as the second and third targets.
        p.Do("set soldier Transform position " + At(new Vector3(m.x, 0, m.z - 15)), "set Rabbit Transform position " + At(new Vector3(m.x + 5, 0.5f, m.z)),
            "set Penguin Transform position " + At(new Vector3(m.x + 12, 0.5f, m.z)), "set soldier script2 enemy_selected Minotaur", "click Lightning");
        Assert.Equal(minotaur, Cha.sc1_target);
        Assert.Equal(rabbit, Cha.sc2_target);
        Assert.Equal(penguin, Cha.sc3_target);
        Assert.Equal(minotaur.gameObject, Cha.lightning_bolt.EndObject);
        p.Do("wait 0.5");
        // Lightning hits with a = attack + 16, and each loss is truncated. For example, a = 20
        // costs the Minotaur 400/140 → 2 and the Rabbit 400/42 × 0.7 → 6.
        float a = Cha.attack + 16;
        Assert.Equal(hp - (int)(a * a / (a + 120)), minotaur.hp);
        Assert.Equal(40 - (int)(a * a / (a + 22) * 0.7f), rabbit.hp);
        hp = minotaur.hp;
        // FireBomb's particle is at the Minotaur's x after 0.5 s, but the damage, with attack +
        // 46, comes 0.5 s later.
        p.Do("wait 1", "click FireBomb", "wait 0.5");
        Assert.Equal(minotaur.transform.position.x, Cha.particle1.transform.position.x, 0);
        Assert.Equal(hp, minotaur.hp);
        p.Do("wait 0.5");
        a = Cha.attack + 46;
        Assert.Equal(hp - (int)(a * a / (a + 120)), minotaur.hp);
        int mp = Cha.mp;
        // Meteor costs 80 mana, and its stone appears 5 above the Minotaur, compared to one
        // decimal.
        p.Do("wait 1", "click Meteor");
        Assert.Equal(mp - 80, Cha.mp);
        Assert.Equal(minotaur.transform.position.y + 5, GameObject.Find("MeteorStone(Clone)").transform.position.y, 1);
    }

    [Fact]
    public void Monsters_choose_between_soldier_and_tiger()
    {
        // With the tiger free and placed 3 units from the Rabbit while the soldier is 15 away, the
        // Rabbit targets the tiger. A sheep hit with 0.99 targets the tiger, and another sheep hit
        // with 1 targets the soldier.
        var p = new Play().Login().Do("set MyTiger MyTiger free true", "wait 12");
        Penguin rabbit = Monster("Rabbit"), sheep = Monster("Sheep");
        Vector3 r = rabbit.transform.position;
        p.Do("set soldier Transform position " + At(new Vector3(r.x, 0, r.z - 15)), "set MyTiger Transform position " + At(new Vector3(r.x, 0, r.z - 3)), "wait 0.1");
        Assert.Equal(Play.Get<MyTiger>("MyTiger").transform, rabbit.target);
        sheep.damage(1, 0.99f);
        p.Do("wait 0.1");
        Assert.Equal(Play.Get<MyTiger>("MyTiger").transform, sheep.target);
        // FindObjectsOfType lists only active Penguins, and the search skips the sheep already
        // found by name.
        Penguin other = System.Array.Find((Penguin[])Object.FindObjectsOfType(typeof(Penguin)), m => m.type == "Sheep" && m != sheep);
        other.damage(12, 1);
        p.Do("wait 0.1");
        Assert.Equal(Cha.transform, other.target);
    }

    [Fact]
    public void Animals_fade_on_K_lava_and_falls_give_exp_and_the_last_minotaur_and_spider_show_the_satoshi()
    {
        // K hides the sheep's mesh and sets its hp panel's canvas group to alpha 0.2, while the
        // Minotaur stays visible. 5.5 s later the sheep is shown again.
        var p = new Play().Login().Key("k", 0.04f).Do("wait 0.1");
        Penguin sheep = Monster("Sheep");
        Assert.False(sheep.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(0.2f, sheep.hp_pane.transform.parent.parent.GetComponent<CanvasGroup>().alpha);
        Assert.True(Monster("Minotaur").GetComponent<MeshRenderer>().enabled);
        p.Do("wait 5.5");
        Assert.True(sheep.GetComponent<MeshRenderer>().enabled);
        // Moving the sheep to (-30, 0.5, 60) earns 2 exp within 0.1 s. The Rabbit at (600, 5, 0)
        // earns 4 more within 4 s.
        p.Do("set Sheep Transform position -30,0.5,60", "wait 0.1");
        Assert.Equal(2, Cha.exp);
        p.Do("set Rabbit Transform position 600,5,0", "wait 4");
        Assert.Equal(2 + 4, Cha.exp);
        // Killing the Minotaur does not show the Satoshi; killing the Spider as well does.
        Monster("Minotaur").damage(100000, 1);
        Assert.False(Play.Shown("Satoshi"));
        Monster("Spider").damage(100000, 1);
        Assert.True(Play.Shown("Satoshi"));
        Assert.Equal("Minotaurs: 0/80\nSpiders:    0/16", Play.Text("MinotaurDisplay"));
    }

    [Theory]
    [InlineData("FireShot", 1, 5, -6)]
    [InlineData("FireShot", 5, 20, 1239)]
    [InlineData("FireShot", 6, 30, 0)]
    [InlineData("Lightning", 1, 8, 253)]
    [InlineData("Lightning", 3, 18, -19)]
    [InlineData("FireBomb", 4, 21, 1662)]
    [InlineData("FireBomb", 5, 30, 0)]
    [InlineData("Meteor", 1, 13, -14)]
    [InlineData("Meteor", 3, 22, 3141)]
    public void Upgrades_open_at_a_level_for_a_price_until_the_last(string skill, int skillLvl, int lvl, int expected)
    {
        // In each negative row the value is the soldier's level plus one, negated: lvl 5 gives -6,
        // matching "You need lvl 6". Rows where an upgrade can be bought give a positive price,
        // and the last level gives 0.
        new Play().Login().Do($"set {skill} Item skill_lvl {skillLvl}", $"set soldier Character lvl {lvl}");
        Assert.Equal(expected, Play.Get<Item>(skill).get_upgradable());
    }

    [Fact]
    public void Skill_boost_shortens_the_skills_cooldown_but_not_the_guns()
    {
        // With skill_boost 3, FireShot is ready 1.5 s after use, while the gun is still not ready
        // at 0.8 s. With boost 0, FireShot is not ready after 1.5 s.
        var p = new Play().Login().Do("set soldier script2 skill_boost 3", "set soldier Character lvl 3");
        Item fireshot = Cha.fireshot_skill, gun = Play.Get<Item>("Gun");
        fireshot.item_used();
        gun.item_used();
        p.Do("wait 0.8");
        Assert.False(gun.is_ready());
        p.Do("wait 0.7");
        Assert.True(fireshot.is_ready());
        p.Do("set soldier script2 skill_boost 0");
        fireshot.item_used();
        p.Do("wait 1.5");
        Assert.False(fireshot.is_ready());
    }

    [Fact]
    public void Apples_are_sold_by_ten()
    {
        // Two Adds and one Remove leave one step of ten apples, costing 30.
        new Play().Do("click \"Apple Add\"", "click \"Apple Add\"", "click \"Apple Remove\"");
        Assert.Equal("10", Play.Text("Apple Count"));
        Assert.Equal("30", Play.Text("Apple Cost"));
    }
}

/*
 * Drives jobs 14 to 26 of the game through Play. Most tests log in on a fresh scene and send text
 * commands such as click, hover, drag, wait and set. They then read UI text, component fields and
 * object positions back out of the live scene. Objects are looked up by GameObject name, so these
 * tests depend on the scene's object names.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One short test a job, 14 to 26, played through the scene and the commands.
public class MoreJobTests
{
    /// <summary>
    /// GameObject.Find returns null for a missing or inactive object, so this throws instead of
    /// returning a default position.
    /// </summary>
    static Vector3 Pos(string name) => GameObject.Find(name).transform.position;

    [Fact]
    public void Job14_The_skill_upgrade_window()
    {
        // Right after login the window shows the level requirement and disables the button. After
        // lvl is set to 6 and the window is opened again, the text shows the price and the button
        // works.
        var p = new Play().Login().Do("click \"Upgrade FireShot\"");
        Assert.Equal("Fireshot", Play.Text("SkillName"));
        Assert.Equal("Attack: 14", Play.Text("OldAtt"));
        Assert.Equal("MP: 14", Play.Text("NewMP"));
        Assert.Equal("You need lvl 6", Play.Text("SkillUpgradeText"));
        Assert.False(Play.Get<Button>("SkillUpgradeButton").interactable);
        p.Do("set soldier Character lvl 6", "click \"Upgrade FireShot\"");
        Assert.Equal("Upgrade 123 Sat", Play.Text("SkillUpgradeText"));
        Assert.True(Play.Get<Button>("SkillUpgradeButton").interactable);
        // skill_lvl_up is called directly, bypassing the button: attack power goes from the
        // window's 14 to 33, and the level label reads 2.
        Play.Soldier.fireshot_skill.skill_lvl_up();
        Assert.Equal(33, Play.Soldier.fireshot_skill.attack_power);
        Assert.Equal("Lvl: 2", Play.Text("SkillLvl"));
        // Setting Meteor's skill_lvl to 4 before its window opens is enough to reach the top
        // level.
        p.Do("set Meteor Item skill_lvl 4", "click \"Upgrade Meteor\"");
        Assert.Equal("Max lvl reached", Play.Text("SkillUpgradeText"));
    }

    [Fact]
    public void Job15_Tooltips()
    {
        // At login FireShot is still locked behind level 3. After the level is set to 5, the
        // Lightning tooltip shows its description instead of a lock message.
        var p = new Play().Login().Do("hover FireShot");
        Assert.Equal("Fireshot available at Lvl. 3", Play.Text("TooltipText"));
        p.Do("set soldier Character lvl 5", "hover Lightning");
        Assert.StartsWith("A Lightning Strike", Play.Text("TooltipText"));
    }

    [Fact]
    public void Job16_Drag_an_inventory_item_and_drop_it()
    {
        // While hp1 is held at (100, 200), the other items stop blocking raycasts. The drop puts
        // hp1 back at position zero and turns mp3's blocking on again.
        var p = new Play().Login().Do("drag hp1 100 200");
        Assert.Equal(new Vector3(100, 200, 0), Pos("hp1"));
        Assert.False(Play.Get<CanvasGroup>("mp3").blocksRaycasts);
        Assert.False(Play.Get<RawImage>("hp2").raycastTarget);
        p.Do("drop");
        Assert.Equal(Vector3.zero, Pos("hp1"));
        Assert.True(Play.Get<CanvasGroup>("mp3").blocksRaycasts);
    }

    [Fact]
    public void Job17_Highlight_flashes_orange()
    {
        // No login is needed for this. The green channel is 0.7 during the flash and back to 1
        // once another 0.1 s has passed.
        var p = new Play().Do("click Highlight", "wait 0.04");
        Assert.Equal(0.7f, Play.Get<RawImage>("Highlight").color.g);
        p.Do("wait 0.1");
        Assert.Equal(1f, Play.Get<RawImage>("Highlight").color.g);
        // A colour cannot be typed in: the host says so and goes on.
        p.Do("set Highlight RawImage color 1,0,0,1", "click Highlight", "wait 0.04");
        Assert.Contains("cannot do: set Highlight RawImage color", p.output.ToString());
        // The flash still runs after the rejected command, so the host kept the scene going.
        Assert.Equal(0.7f, Play.Get<RawImage>("Highlight").color.g);
    }

    [Fact]
    public void Job18_Options_buttons()
    {
        // The shortcut bar is hidden by moving it to y = -10000 rather than by deactivating it,
        // and a second click puts it back at 0. Inventory instead deactivates its panel, so Shown
        // reports false.
        var p = new Play().Login().Do("click Shortcuts");
        Assert.Equal(-10000, Pos("ShortcutBar").y);
        p.Do("click Shortcuts", "click Inventory");
        Assert.Equal(0, Pos("ShortcutBar").y);
        Assert.False(Play.Shown("InventoryPanel"));
        p.Do("click Inventory", "click Mobile");
        Assert.Equal("3", Play.Text("hp1 Text"));
        Assert.True(Play.Scri.mobile);
        // First Person sets camera_setting to 1 and Free Camera sets it to 3. The chosen button
        // gets green 0.5, while the others keep 0.78.
        p.Do("click \"First Person\"");
        Assert.Equal(1, Play.Get<MainCamera>("Main Camera").camera_setting);
        Assert.Equal(0.5f, Play.Get<Button>("First Person").colors.normalColor.g);
        Assert.Equal(0.78f, Play.Get<Button>("Normal View").colors.normalColor.g);
        p.Do("click \"Free Camera\"");
        Assert.Equal(3, Play.Get<MainCamera>("Main Camera").camera_setting);
        Assert.True(Play.Get<MainCamera>("Main Camera").free_camera);
        // A panel's button that starts unpressed hides its panel.
        GameObject panel = new GameObject("Panel");
        Button button = new GameObject("Extra").AddComponent<Button>();
        Options_Buttons options = button.gameObject.AddComponent<Options_Buttons>();
        options.button = button;
        options.UI_Element = panel;
        // The wait gives the added component a frame to start, after its fields were assigned by
        // hand.
        p.Do("wait 0.04");
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void Job19_Camera_modes_zoom_and_music()
    {
        // After 0.1 s in first person, the camera sits more than 3 units behind the soldier on z.
        var p = new Play().Login().Do("click \"First Person\"", "wait 0.1");
        Vector3 behind = Pos("Main Camera") - Pos("soldier");
        Assert.True(behind.z < -3);
        // A scroll of -0.4 leaves the distance at 6, compared to three decimal places.
        p.Do("scroll -0.4", "wait 0.04");
        Assert.Equal(6, Play.Get<MainCamera>("Main Camera").distance, 3);
        // Mouse button 1 is Unity's right button. Dragging 50 px right while holding it turns
        // rotationYAxis by 30 degrees, written as 5 * 5 * 1.2 and compared modulo 360 to one
        // decimal.
        p.Do("click \"Normal View\"", "point 600 300", "mouse 1 down", "wait 0.04", "point 650 300", "wait 0.04");
        Assert.Equal(5 * 5 * 1.2f, Play.Get<MainCamera>("Main Camera").rotationYAxis % 360, 1);
        // The slider writes the global AudioListener.volume.
        p.Do("set MusicSlider Slider value 0.3");
        Assert.Equal(0.3f, AudioListener.volume);
    }

    [Fact]
    public void Job20_Save_on_quit()
    {
        // The path is relative to the working directory. Deleting the file first lets the test
        // tell whether a quit wrote it.
        string save = Path.Combine("Program_Data", "Resources", "save.txt");
        File.Delete(save);
        // This sequence has no key-up after return, unlike Login, and quitting after it leaves no
        // save file.
        new Play().Do("type ChatName Al", "key return down", "wait 0.1", "quit");
        Assert.False(File.Exists(save));
        new Play().Login().Do("quit");
        string[] lines = File.ReadAllLines(save);
        Assert.Equal(new[] { "2", "Ann", "0", "25", "20" }, lines.Skip(1).Take(5));
        string data = string.Join("\n", lines.Skip(1));
        // The hash covers every line after the first, joined with \n and with the suffix string
        // appended before UTF-8 encoding.
        Assert.Equal(Convert(SHA256.HashData(Encoding.UTF8.GetBytes(data + "YOUR_SAVE_SALT"))), lines[0]);
    }

    /// <summary>
    /// Each byte becomes two lowercase hex digits: 0x0A gives "0a", so a 32-byte SHA-256 gives 64
    /// characters.
    /// </summary>
    static string Convert(byte[] hash) => string.Concat(hash.Select(b => b.ToString("x2")));

    [Fact]
    public void Job21_Bitcoin_coins()
    {
        // Counting Login's 0.1 s wait, the Coin still exists at 29 s and is gone at 30 s, while
        // the Bitcoin stays.
        var p = new Play().Login().Do("wait 0.5");
        Assert.True(Pos("Bitcoin").y > 10);
        Assert.True(Pos("Coin").z < 200);
        p.Do("wait 28.4");
        Assert.True(Play.Shown("Coin"));
        p.Do("wait 1");
        Assert.False(Play.Shown("Coin"));
        Assert.True(Play.Shown("Bitcoin"));
        // Setting the Bitcoin to y = -31 removes it within 0.1 s.
        p.Do("set Bitcoin Transform position 0,-31,0", "wait 0.1");
        Assert.False(Play.Shown("Bitcoin"));
    }

    [Fact]
    public void Job22_The_ball_is_thrown_at_the_soldier_and_gone_after_5_s()
    {
        var p = new Play().Login();
        // At the soldier, turned aside by up to 10 degrees.
        Vector3 v = Play.Get<Rigidbody>("Ball").velocity;
        Assert.True(v.z > 0 && Math.Abs(v.x) < 0.18f * v.z);
        // At 4.8 s the ball is past the soldier on z, and by 5 s it can no longer be found.
        p.Do("wait 4.8");
        Assert.True(Pos("Ball").z > Pos("soldier").z);
        p.Do("wait 0.2");
        Assert.False(Play.Shown("Ball"));
    }

    [Fact]
    public void Job23_The_paid_box_slides_10_along_x()
    {
        // Unpaid, the box is still at x = 30 after 1 s. Once Box1.paid is set, it reaches 40
        // within 5 s, compared to whole units.
        var p = new Play().Do("wait 1");
        Assert.Equal(30, Pos("Box").x);
        p.Do("set Box Box1 paid true", "wait 5");
        Assert.Equal(40, Pos("Box").x, 0);
    }

    [Fact]
    public void Job24_The_shop()
    {
        // Remove on a count of zero leaves it at zero, so the two Adds give 2, not 1. One Apple
        // Add step costs 30.
        new Play().Do("click \"Sheep Remove\"", "click \"Sheep Add\"", "click \"Sheep Add\"", "click \"Apple Add\"");
        Assert.Equal("2", Play.Text("Sheep Count"));
        Assert.Equal("10", Play.Text("Sheep Cost"));
        Assert.Equal("30", Play.Text("Apple Cost"));
    }

    [Fact]
    public void Job25_The_back_facing_webcam_plays_on_the_material()
    {
        new Play();
        // The cast throws unless the main texture is a WebCamTexture.
        var texture = (WebCamTexture)Play.Get<MeshRenderer>("Webcam").material.mainTexture;
        Assert.Equal("Back Camera", texture.deviceName);
        Assert.True(texture.isPlaying);
    }

    [Fact]
    public void Job26_Button_hover_text_turns_cyan()
    {
        new Play();
        // GUI.skin is read after the scene has been built.
        Assert.Equal(Color.cyan, GUI.skin.button.hover.textColor);
    }
}

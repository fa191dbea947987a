/*
 * Exercises single scene components through the Play harness: the credits pager and its sound
 * setting, title decorations driven by elapsed time, the spell effect's light fade and
 * self-removal, press scaling on tiles and click messages, clip-timed hiding of battle texts, and
 * the attribution stack bar's slot colours. Each test opens a scene or starts a game and acts on
 * objects by name, either directly or through command strings passed to Do. It advances time with
 * Host.Wait, Host.Frame or "wait" commands, then asserts on transforms, colours and visibility.
 * Battle is the shared setup for the tests that need a running quest.
 */
using EpicToonFX;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests : Play
{
    const string NextBtn = "CreditManager.nextBtnObject";
    /// <summary>
    /// Colour the attribution tests expect on an unlit stack slot: black at half alpha.
    /// </summary>
    static readonly Color Dim = new Color(0, 0, 0, 0.5f);

    /// <summary>
    /// Page(2) gives "CreditManager.creditPage[2]", which indexes into the creditPage field.
    /// </summary>
    static string Page(int n) => "CreditManager.creditPage[" + n + "]";

    /// <summary>
    /// Passes when actual lies within tolerance on either side of expected. With the default 0.001,
    /// Near(1, 1.0004f) passes and Near(1, 1.002f) fails.
    /// </summary>
    static void Near(float expected, float actual, float tolerance = 0.001f) =>
        Assert.InRange(actual, expected - tolerance, expected + tolerance);

    /// <summary>
    /// Unit quaternions q and -q are the same rotation, so the absolute dot product is compared;
    /// 0.9999 leaves room for float drift over many frames.
    /// </summary>
    static bool Same(Quaternion a, Quaternion b) => System.Math.Abs(Quaternion.Dot(a, b)) > 0.9999f;

    // What the screen shows: colour channels clamped to 0..1.
    static void Lit(Image slot) =>
        Assert.Equal(Color.white, new Color(Mathf.Clamp(slot.color.r, 0, 1), Mathf.Clamp(slot.color.g, 0, 1), Mathf.Clamp(slot.color.b, 0, 1), slot.color.a));

    /// <summary>
    /// Starts quest 2 from a new game and sets attackTurn to 99 on Enemy0 to Enemy2.
    /// DefenceTextAndBattleLogHideWhenTheirClipEnds lowers it to 1 when it wants an enemy attack,
    /// so the high value keeps enemies from acting in the other tests.
    /// </summary>
    static void Battle()
    {
        NewGame();
        StartQuest(2);
        for (int i = 0; i < 3; i++) Get<Enemy>("Enemy" + i).attackTurn = 99;
    }

    [Fact]
    public void CreditsPageThroughToTheTitle()
    {
        // Saved sound 0 makes the credits scene mute the listener, which is checked right after
        // the click.
        PlayerPrefs.SetInt("sound", 0);
        Open("01Title");
        Do("click Button_Credits");
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(Shown(Page(0)));
        Assert.False(Shown(NextBtn));
        // After the first wait, each later page hides the next button again for exactly 2 seconds,
        // hence the 1.9 then 0.1 split below.
        Do("wait 2");
        for (int page = 1; page <= 3; page++)
        {
            Do("click " + NextBtn);
            Assert.True(Shown(Page(page)));
            Assert.False(Shown(Page(page - 1)));
            Do("wait 1.9");
            Assert.False(Shown(NextBtn));
            Do("wait 0.1");
            Assert.True(Shown(NextBtn));
        }
        // Clicking past the fourth page, index 3, leaves the credits for the title scene.
        Do("click " + NextBtn);
        Assert.Equal("01Title", Host.CurrentScene);
    }

    [Fact]
    public void CreditsTurnSoundOnAndLeaveOtherSettingsAlone()
    {
        // Sound 1 forces the volume to 1 even from 0. Sound 2, which is neither 0 nor 1, leaves a
        // volume of 0.5 untouched.
        AudioListener.volume = 0f;
        PlayerPrefs.SetInt("sound", 1);
        Open("Credit");
        Assert.Equal(1f, AudioListener.volume);

        AudioListener.volume = 0.5f;
        PlayerPrefs.SetInt("sound", 2);
        Open("Credit");
        Assert.Equal(0.5f, AudioListener.volume);
    }

    [Fact]
    public void TitleDecorationsMove()
    {
        Open("01Title");
        // Menu is expected to face this target after a second, so its forward vector ends up along
        // +x.
        Obj("_Target").transform.position = new Vector3(10, 0, 0);
        // rotateVector works as degrees per second: 90 about z gives Euler(0, 0, 90) after the
        // one-second wait.
        var spin = new GameObject("Spin").AddComponent<ETFXRotation>();
        spin.rotateVector = new Vector3(0, 0, 90);
        var slider = Get<Slider>("Slider");
        var bar = Obj("Slider.bar").transform;
        // The bar's x scale follows sliderValue clamped to 0..1: 0.25 stays 0.25, 1.5 becomes 1
        // and -0.2 becomes 0, while y and z stay 1.
        slider.sliderValue = 0.25f;
        Assert.Equal(new Vector3(0.25f, 1, 1), bar.localScale);
        slider.sliderValue = 1.5f;
        Assert.Equal(Vector3.one, bar.localScale);
        slider.sliderValue = -0.2f;
        Assert.Equal(new Vector3(0, 1, 1), bar.localScale);
        var scroller = Get<Renderer>("Scroller").material;
        float offset = scroller.mainTextureOffset.y;
        var sprite = Obj("SpriteScroller").transform;
        float x = sprite.localPosition.x;
        var shaker = Obj("Shaker").transform;

        // After one second the scroller offset has risen by 0.4 and the sprite has moved 0.1 left.
        // The shaker sits 0.005 down with a tilt of about one degree around z. After the second
        // second the shaker is back at zero height with no tilt.
        Host.Wait(1f);
        Assert.False(Same(Quaternion.identity, Obj("Rotator").transform.rotation));
        Near(1, (Obj("Menu").transform.rotation * Vector3.forward).x);
        Assert.True(Same(Quaternion.Euler(0, 0, 90), spin.transform.rotation));
        Near(offset + 0.4f, scroller.mainTextureOffset.y);
        Near(x - 0.1f, sprite.localPosition.x);
        Near(-0.005f, shaker.position.y, 0.0002f);
        Near(Quaternion.Euler(0, 0, 1).z, shaker.rotation.z, 0.0002f);

        Host.Wait(1f);
        Near(0, shaker.position.y, 0.0002f);
        Near(0, shaker.rotation.z, 0.0002f);
    }

    [Fact]
    public void RotatorSettlesBeforeItsNextPickSpriteScrollerWrapsAndWorldSpinTurnsAboutWorldAxes()
    {
        Open("01Title");
        var rotator = Obj("Rotator").transform;
        // The rotator holds still between 0.9 and 0.96 seconds, then turns to a new orientation by
        // about 1.96 seconds.
        Host.Wait(0.9f);
        var settled = rotator.rotation;
        Host.Wait(0.06f);
        Assert.True(Same(settled, rotator.rotation));
        Host.Wait(1f);
        Assert.False(Same(settled, rotator.rotation));

        var sprite = Obj("SpriteScroller").transform;
        // Just inside -4000 the sprite only keeps moving. Just past it, its whole local position
        // resets to zero, y included.
        sprite.localPosition = new Vector3(-3999.9f, 0, 0);
        Host.Frame();
        Near(-3999.9f, sprite.localPosition.x, 0.01f);
        sprite.localPosition = new Vector3(-4000.1f, 5, 0);
        Host.Frame();
        Assert.Equal(Vector3.zero, sprite.localPosition);

        // World-space turning puts the spin on the left of the starting rotation, so the 90
        // degrees are taken around world z rather than the tilted local z.
        var tilted = Quaternion.Euler(90, 0, 0);
        var world = new GameObject("World").AddComponent<ETFXRotation>();
        world.rotateSpace = ETFXRotation.spaceEnum.World;
        world.rotateVector = new Vector3(0, 0, 90);
        world.transform.rotation = tilted;
        Host.Wait(1f);
        Assert.True(Same(Quaternion.Euler(0, 0, 90) * tilted, world.transform.rotation));
    }

    [Fact]
    public void SpellEffectFadesItsLightRandomizesItsPitchAndGoes()
    {
        Battle();
        var effect = Object.Instantiate(Get<GameSystem>("GameSystem").spellEffect01);
        var light = effect.GetComponent<Light>();
        Host.Frame();
        Near(1.8f, light.intensity);
        float pitch = effect.GetComponent<AudioSource>().pitch;
        // Pitch is randomized within 0.9..1.1; the NotEqual check only rules out an untouched
        // default of 1.
        Assert.InRange(pitch, 0.9f, 1.1f);
        Assert.NotEqual(1f, pitch);
        // Intensity falls from 1.8 to 1 in 0.08 seconds, a rate of 10 per second.
        Host.Wait(0.08f);
        Near(1f, light.intensity);
        Host.Wait(0.16f);
        // By 0.16 seconds later the Light component has been removed and its intensity has stopped
        // between -0.2 and 0.
        Assert.Null(effect.GetComponent<Light>());
        Assert.InRange(light.intensity, -0.2f, 0.001f);
        // UnityEngine.Object converts to false once destroyed. The effect survives to about 1.94
        // seconds after spawning and is gone 0.1 seconds later.
        Host.Wait(1.7f);
        Assert.True(effect);
        Host.Wait(0.1f);
        Assert.False(effect);
    }

    [Fact]
    public void LightFadeWithoutKillKeepsItsLightAndIgnoresAMissingOne()
    {
        Open("01Title");
        var kept = new GameObject("Kept");
        var light = kept.AddComponent<Light>();
        // With killAfterLife false the fade keeps its Light and drives intensity below zero. The
        // Dark object has the fade but no Light, and the wait must still pass without error.
        kept.AddComponent<ETFXLightFade>().killAfterLife = false;
        new GameObject("Dark").AddComponent<ETFXLightFade>();
        Host.Wait(0.3f);
        Assert.Same(light, kept.GetComponent<Light>());
        Assert.True(light.intensity < 0);
    }

    [Fact]
    public void TileShrinksOnPressAndItsReleaseGivesManaWithAPopupThatHides()
    {
        Battle();
        // A press scales the tile to 0.8 on x and y and keeps z. Release restores it, grants 1
        // mana and shows a popup that hides 0.5 seconds later.
        Do("Tile0 OnMouseDown");
        Assert.Equal(new Vector3(0.8f, 0.8f, 1), Obj("Tile0").transform.localScale);
        Do("Tile0 OnMouseUp");
        Assert.Equal(Vector3.one, Obj("Tile0").transform.localScale);
        Assert.Equal("1", TextOf("Player.manaText"));
        Assert.True(Shown("GameSystem.spGainText"));
        Do("wait 0.5");
        Assert.False(Shown("GameSystem.spGainText"));
    }

    [Fact]
    public void ClickMessageWithoutTargetRestoresItsOwnScale()
    {
        Open("01Title");
        var button = new GameObject("Press");
        // The non-uniform scale checks that only x and y shrink by 0.8, from 2 to 1.6. It also
        // checks that release restores this starting scale rather than Vector3.one.
        button.transform.localScale = new Vector3(2, 2, 3);
        button.AddComponent<ClickMessage>().target = null;
        Host.Frame();
        Do("Press OnMouseDown");
        Assert.Equal(new Vector3(1.6f, 1.6f, 3), button.transform.localScale);
        Do("Press OnMouseUp");
        Assert.Equal(new Vector3(2, 2, 3), button.transform.localScale);
    }

    [Fact]
    public void DefenceTextAndBattleLogHideWhenTheirClipEnds()
    {
        Battle();
        var enemy = Get<Enemy>("Enemy0");
        // With atkChance 0, the attack due next turn is expected to end in the defence text. With
        // 100 and currentDef 0 it shows the battle log instead. Each text hides one second after
        // the three-second wait.
        enemy.atkChance = 0;
        enemy.attackTurn = 1;
        Do("Tile0 OnMouseUp", "wait 3");
        Assert.True(Shown("GameSystem.playerDefenseText"));
        Do("wait 1");
        Assert.False(Shown("GameSystem.playerDefenseText"));

        enemy.atkChance = 100;
        enemy.attackTurn = 1;
        Get<Player>("Player").currentDef = 0;
        Do("Tile0 OnMouseUp", "wait 3");
        Assert.True(Shown("GameUI.playerBattleLog"));
        Do("wait 1");
        Assert.False(Shown("GameUI.playerBattleLog"));
    }

    [Fact]
    public void AttributionBarDimsLightsAndRefreshes()
    {
        NewGame();
        Do("UIManager OpenTraitCustomWindow");
        var bar = Get<Attribution>("Attribution0");
        Image slot0 = Get<Image>("Attribution0.stack[0]"), slot1 = Get<Image>("Attribution0.stack[1]");
        // Reset dims both slots and each StackUp lights the next one. RefreshStackBar then redraws
        // from currentStack: 1 lights slot 0 and makes slot 1 fully transparent, 2 lights slot 1,
        // and 0 is expected to leave both slots lit.
        Do("Attribution0 ResetCurrentStack");
        Assert.Equal(Dim, slot0.color);
        Assert.Equal(Dim, slot1.color);
        Do("Attribution0 StackUp");
        Lit(slot0);
        Assert.Equal(Dim, slot1.color);
        Do("Attribution0 StackUp");
        Lit(slot1);

        bar.currentStack = 1;
        Do("Attribution0 RefreshStackBar");
        Lit(slot0);
        Assert.Equal(new Color(0, 0, 0, 0), slot1.color);
        bar.currentStack = 2;
        Do("Attribution0 RefreshStackBar");
        Lit(slot1);
        bar.currentStack = 0;
        Do("Attribution0 RefreshStackBar");
        Lit(slot0);
        Lit(slot1);
    }
}

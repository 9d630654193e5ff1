/*
 * Checks background-music fades and switches, button and effect sounds, the typed-text screen, the
 * info screen's labels and link, and the enum string and URL helpers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundAndScreensTests
{
    [Fact]
    public void PlayBgmFadesOutSwitchesToTheNamedClipAndFadesIn()
    {
        World.Start("BigDiceTitle");
        World.Run("wait 0.1");
        AudioSource source = World.Find<AudioSource>("aSource");
        Assert.Same(source, AudioManager.audioSource);
        AudioManager.instance.playBGM("Theme");
        World.Run("wait 0.3");
        // Partway through the fade-out the volume is between 0.2 and 0.6.
        Assert.InRange(source.volume, 0.2f, 0.6f);
        World.Run("wait 0.3");
        Assert.Equal("Theme", source.clip.name);
        Assert.True(source.isPlaying && source.loop);
        // After the switch the new clip fades back in.
        World.Run("wait 0.3");
        Assert.InRange(source.volume, 0.4f, 0.8f);
    }

    [Fact]
    public void AButtonGivenASoundPlaysItOnPressAndTheMusicFollowsTheStage()
    {
        World.Start("BigDiceTitle");
        World.Run("wait 0.1");
        BigDiceTitleStage title = World.Find<BigDiceTitleStage>("BigDiceTitleStage");
        Assert.Same(title.titleBGM, SoundSystem.sAudio.clip);
        // The sound is attached before the two-second lock ends, and the later tap plays it once.
        title.oneLifeBtn.setAudio("Click");
        World.Run("wait 2", "tap oneLifeBtn");
        Assert.Equal("Click", World.Find<AudioSource>("aSource").oneShots.Single().name);
        // An effect asked for at half volume is heard at half volume.
        SoundSystem.PlaySFX(title.titleBGM, 0.5f);
        Assert.Equal(0.5f, SoundSystem.sAudioWithVolume.oneShotVolumes.Last());
        World.Run("wait 1.2");
        Assert.Same(World.Find<BigDiceStage>("BigDiceStage").BGM, SoundSystem.sAudio.clip);
    }

    [Fact]
    public void TypedTextShowsInTheFieldAndTheLabel()
    {
        World.Start("NewBehaviourScript");
        // The second command types " you" with its leading space, so both widgets read "hello
        // you".
        World.Run("wait 0.1", "type hello", "type  you");
        Assert.Contains("keyboard opened", World.Log);
        Assert.Equal(new[] { "field: hello you", "label: hello you" }, GUI.Drawn);
    }

    [Fact]
    public void TheInfoScreenShowsItsLabelsAndItsButtonOpensTheAddress()
    {
        World.Start("SampleInfo");
        World.Run("wait 0.1");
        Assert.Equal(3, GUI.Drawn.Count(d => d.StartsWith("label: ") || d.StartsWith("button: ")));
        // Substring(8) drops the "button: " prefix to leave the address.
        string button = GUI.Drawn.Single(d => d.StartsWith("button: ")).Substring(8);
        World.Run("click " + button);
        Assert.Contains("OpenURL: " + button, World.Log);
    }

    [Fact]
    public void EnumsMapToTheirStringValuesAndOpenUrlPicksItsScheme()
    {
        World.Start("SampleInfo");
        StageType type;
        Assert.True(CommonFunc.getEnumType("PadGameBitStage", out type));
        Assert.Equal(StageType.STAGE_PADGAMEBIT, type);
        Assert.Equal("Title_SlipDice", GameMode.SLIP.GetStringValue());
        Assert.False(CommonFunc.getEnumType("Nowhere", out type));
        CommonFunc.openURL("me@mail.example");
        CommonFunc.openURL("www.example.com");
        CommonFunc.openURL("https://example.com");
        CommonFunc.openURL(string.Empty);
        Assert.Equal(new[] { "OpenURL: mailto:me@mail.example", "OpenURL: http://www.example.com", "OpenURL: https://example.com" },
            World.Log.Where(l => l.StartsWith("OpenURL")));
    }
}

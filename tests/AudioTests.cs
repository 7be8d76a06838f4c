// The audio manager as the game drives it: its music tracks and its effect volume and mute.
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests
{
    [Fact]
    public void MusicRunsOnAfterTheAudioIsFinalizedAndAThirdTrackStopsTheOneStillFadingOut()
    {
        using var scene = new GameScene();
        scene.Frames(3);
        AudioManager audio = Singleton<AudioManager>.instance;
        audio.FinalizeAudio();
        scene.Frames(1);
        Assert.Empty(Engine.Errors);

        scene.Main.i_InitializeAudio();
        // Tracks start half a second apart, so the first is still fading out when the third comes;
        // two seconds later exactly one player may still sound.
        audio.PlayBgm("BGM11", 1f);
        scene.Seconds(0.5f);
        audio.PlayBgm("BGM15", 1f);
        scene.Seconds(0.5f);
        audio.PlayBgm("BGM16", 1f);
        scene.Seconds(2f);
        Assert.Single(Engine.Objects.Where(go => go.name == "BgmPlayer" && go.GetComponent<AudioSource>().isPlaying));
    }

    [Fact]
    public void UnmutingEffectsRestoresTheVolumeLastSet()
    {
        using var scene = new GameScene();
        scene.Frames(3);
        AudioManager audio = Singleton<AudioManager>.instance;
        audio.SetVolumeSE(0.3f);
        audio.isMuteSE = true;
        // A volume set while muted is stored: the source stays at 0 until unmuted, then takes 0.6,
        // not the 0.3 set before muting.
        audio.SetVolumeSE(0.6f);
        Assert.Equal(0f, audio.audioSource.volume);
        audio.isMuteSE = false;
        Assert.Equal(0.6f, audio.audioSource.volume);
    }
}

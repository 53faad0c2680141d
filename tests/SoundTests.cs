/*
 * Checks the sound layer through the SoundManager's child AudioSources, each picked by the name of
 * its output mixer group. It covers the mute flags read from PlayerPrefs at start and changed by a
 * toggle or a muffler. It also covers clips started by scene components and button clicks, volume
 * clamping on the mixer, and a music cross-fade that returns to its first clip.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

public class SoundTests
{
    /// <summary>
    /// Returns the first SoundManager child source routed to the named group. First throws if no
    /// source matches, so a wrong group name fails the test here.
    /// </summary>
    internal static AudioSource Source(string mixerGroup)
    {
        return Object.FindObjectOfType<SoundManager>().GetComponentsInChildren<AudioSource>()
            .First(source => source.outputAudioMixerGroup.name == mixerGroup);
    }

    /// <summary>
    /// The settings asset is loaded from Resources on every access; nothing is cached.
    /// </summary>
    private static SoundSettings Settings
    {
        get { return Resources.Load<SoundSettings>("Sound/SoundSettings"); }
    }

    [Fact]
    public void TheStoredMuteSettingsApplyAtStartAToggleChangesThemAndSoundsPlayThroughTheirSources()
    {
        string data = World.NewDataFolder();
        World.NewDevice(data);
        // Only MutedMusic is stored, as 0, before the start. The asserts expect that 0 to leave
        // the music source muted, and the unset Sfx key to leave Sfx unmuted.
        PlayerPrefs.SetInt("MutedMusic", 0);
        PlayerPrefs.Save();
        World.Start(data);
        Assert.True(Source("Music").mute);
        Assert.False(Source("Sfx").mute);

        GameObject toggleObject = new GameObject("SfxToggle");
        // The toggle object is built inactive so that _audio is set before SoundToggle enables.
        // _audio = 1 selects the Sfx channel, as the press below mutes Sfx.
        toggleObject.SetActive(false);
        toggleObject.AddComponent<SlideToggle>();
        Program.Set(toggleObject.AddComponent<SoundToggle>(), ("_audio", 1));
        toggleObject.SetActive(true);
        // One frame lets the components' first-frame setup run before the press reaches them.
        EngineHost.Frame();
        Program.Press(toggleObject.transform);
        Assert.True(Source("Sfx").mute);
        // The object is disabled before the stored key is read. Sfx is now muted and stored as 0,
        // matching the 0 that muted the music at start.
        toggleObject.SetActive(false);
        Assert.Equal(0, PlayerPrefs.GetInt("MutedSfx"));

        AudioClip theme = Resources.Load<AudioClip>("Sound/Music/theme");
        GameObject scene = new GameObject("Scene");
        scene.SetActive(false);
        Program.Child<MusicOnStart>(scene, ("_musicClip", theme));
        Program.Child<VoiceOnStart>(scene, ("_bundle", "voice"), ("_clipName", "hello"));
        Button button = Program.Child<Button>(scene);
        Program.Set(button.gameObject.AddComponent<SfxClickSound>(), ("_sfxName", "click"));
        scene.SetActive(true);
        // The on-start components get two frames before the click. The theme is then looked for on
        // any of the manager's sources, since which music source plays it isn't fixed.
        EngineHost.Frame();
        EngineHost.Frame();
        Program.Press(button);

        Assert.Contains(Object.FindObjectOfType<SoundManager>().GetComponentsInChildren<AudioSource>(),
            source => source.clip == theme && source.isPlaying);
        Assert.True(Source("Sfx").isPlaying);
        Assert.Equal("hello", Source("Voice").clip.name);
        Assert.True(Source("Voice").isPlaying);
    }

    [Fact]
    public void TheVolumeStaysWithinMinus80And20DecibelsAndAMissingClipIsOnlyAWarning()
    {
        World.Start();
        AudioMixerGroup music = Settings.MusicAudioMixerGroup;

        // SetVolume clamps to the range -80 to 20 dB: 35 reads back as 20, -100 as -80, and -6
        // passes unchanged.
        SoundManager.SetVolume(music, 35f);
        music.audioMixer.GetFloat("MusicVolume", out float loud);
        SoundManager.SetVolume(music, -100f);
        music.audioMixer.GetFloat("MusicVolume", out float quiet);
        SoundManager.SetVolume(music, -6f);
        music.audioMixer.GetFloat("MusicVolume", out float set);
        // A null music clip and an unknown sfx name each only log a warning; the asserts match the
        // exact log lines.
        SoundManager.PlayMusic(null);
        SoundManager.PlaySfx("no_such_sound");

        Assert.Equal(new[] { 20f, -80f, -6f }, new[] { loud, quiet, set });
        Assert.Contains("Warning: PlayMusic()::MusicClip is null", Debug.Lines);
        Assert.Contains("Warning: PlaySfx():: audioclip is null", Debug.Lines);
    }

    [Fact]
    public void AMusicCrossFadeThatReturnsKeepsTheNewClipForItsLengthThenFadesBack()
    {
        World.Start();
        Time.timeScale = 4f;
        AudioClip theme = Resources.Load<AudioClip>("Sound/Music/theme");
        // The fanfare is 3 seconds long (3 × 44100 samples at 44100 Hz, mono). At 1.5 seconds of
        // game time it must be playing at full volume, and later the theme must return to 1 while
        // the fanfare falls to 0.
        AudioClip fanfare = AudioClip.Create("fanfare", 3 * 44100, 1, 44100, false);
        AudioSource[] music = Object.FindObjectOfType<SoundManager>().GetComponentsInChildren<AudioSource>()
            .Where(source => source.outputAudioMixerGroup.name == "Music").ToArray();
        SoundManager.PlayMusic(theme);

        SoundManager.CrossFadeMusic(fanfare);
        float until = Time.time + 1.5f;
        EngineHost.RunUntil(() => Time.time > until, 5f);

        AudioSource playing = music.Single(source => source.clip == fanfare);
        Assert.Equal(1f, playing.volume);
        Assert.True(EngineHost.RunUntil(() => music.Single(source => source.clip == theme).volume == 1f && playing.volume == 0f, 5f));
    }

    [Fact]
    public void AVolumeMufflerSilencesMusicWhileActiveThenRestoresTheStoredSettings()
    {
        World.Start();
        // MutedVoice is stored as 0 before the muffler is added. While the muffler is on, music is
        // muted and voice is not, whatever is stored.
        PlayerPrefs.SetInt("MutedVoice", 0);

        GameObject muffler = new GameObject("Muffler");
        muffler.AddComponent<VolumeMuffler>();
        Assert.True(Source("Music").mute);
        Assert.False(Source("Voice").mute);
        // Disabling the muffler restores the stored settings: music is unmuted and voice is muted,
        // as the stored 0 says.
        muffler.SetActive(false);

        Assert.False(Source("Music").mute);
        Assert.True(Source("Voice").mute);
    }
}

using System.Linq;
using UnityEngine;
using Xunit;

// SoundManager plays the sounds of Sounds/Sounds.xml at their own volume times the player's volumes (set by the
// settings' sliders): music at the music volume, effects at the sound volume. A mission plays its music and ambient
// themes; every sound id that the code names has its sound.
public class SoundTests
{
    public SoundTests() { UIGame.NewPlayer(); }

    static AudioSource PlayingClip(string clip)
    {
        return MainSingleton.SoundManager.GetComponentsInChildren<AudioSource>().Single(s => s.clip != null && s.clip.name == clip);
    }

    [Fact]
    public void MusicAndEffectsPlayAtThePlayersVolumes()
    {
        SoundManager.MusicVolume = 0.5f;
        SoundManager.SoundVolume = 0.25f;

        // As LevelCreator plays a mission's music theme and a button its click.
        MainSingleton.SoundManager.PlayMusic("music_battle");
        MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_PROCEED_BUTTON_CLICK);
        Engine.Frames(90);

        Assert.Equal(0.8f * 0.5f, PlayingClip("music_battle").volume, 3);
        Assert.Equal(0.25f, PlayingClip("gm_button_click").volume, 3);
    }

    static AudioSource Source(string name)
    {
        return MainSingleton.SoundManager.transform.Find(name).GetComponent<AudioSource>();
    }

    [Fact]
    public void AMissionPlaysItsMusicAndAmbientThemes()
    {
        MissionData mission = MissionGame.Mission("KillN");
        mission.StartMission();
        MissionGame.TapUntilFighting(600);
        Engine.Frames(60);

        Assert.Equal(mission.MusicTheme, Source("MusicSource").clip.name);
        Assert.Equal(mission.AmbientTheme, Source("AmbientSource").clip.name);
        Assert.True(Source("MusicSource").volume > 0f);
        Assert.True(Source("AmbientSource").volume > 0f);
    }

    [Fact]
    public void EverySoundIdTheCodeNamesIsPlayed()
    {
        foreach (System.Reflection.FieldInfo field in typeof(SoundManager).GetFields())
        {
            if (field.FieldType != typeof(string)) continue;
            string id = (string)field.GetValue(null);
            MainSingleton.SoundManager.PlaySound(id);
            Assert.True(MainSingleton.SoundManager.GetComponentsInChildren<AudioSource>().Any(s => s.clip != null && s.clip.name == id), id);
        }
    }
}

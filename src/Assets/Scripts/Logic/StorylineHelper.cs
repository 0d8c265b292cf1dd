using UnityEngine;

/// <summary>
/// Try to use this class for any functionality around storyline. For example, to get all storyline
/// data use next code snippet:
///     var storylineConfig = StorylineHelper.StorylineConf;
/// </summary>
public class StorylineHelper : Singleton<StorylineHelper>
{
    StorylineConfig _storyline;
    SpeakerConfig _speaker;    
    
    public static StorylineConfig StorylineConf
    {
        get { return Singleton<StorylineHelper>.Instance._storylineConf; }
    }

    /// <summary>
    /// Loaded on first access and kept for the singleton's lifetime. Nothing here resets it.
    /// </summary>
    StorylineConfig _storylineConf
    {
        get
        {
            if (_storyline == null)
            {
                _storyline = StorylineConfig.LoadInstance();
            }

            return _storyline;
        }
    }

    public static SpeakerConfig SpeakerConf
    {
        get { return Singleton<StorylineHelper>.Instance._speakerConf; }
    }

    SpeakerConfig _speakerConf
    {
        get
        {
            // SpeakerConfig is loaded separately from StorylineConfig, so reading one does not
            // load the other.
            if (_speaker == null)
            {
                _speaker = SpeakerConfig.LoadInstance();
            }

            return _speaker;
        }
    }
    
    /// <summary>
    /// Loads parameters for the speaker by speaker ID.
    /// </summary>
    /// <returns>
    /// The Speaker by <paramref name="speakerId"/>.
    /// </returns>
    public static SpeakerData GetSpeakerById(string speakerId)
    {
        // Returns the first speaker with that id, or null.
        SpeakerData res = SpeakerConf.items.Find(s => s.speakerId == speakerId);

        return res;
    }

    public static SpeakerData GetSpeakerByTutorialId(int speakerTutorialId)
    {
        // Returns the first speaker with that tutorial id, or null.
        SpeakerData res = SpeakerConf.items.Find(s => s.tutorialId == speakerTutorialId);

        return res;
    }

}

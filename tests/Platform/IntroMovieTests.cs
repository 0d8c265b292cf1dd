using UnityEngine;
using Xunit;

// Boot plays the intro movie through MoviePlayer and waits for its end.
public class IntroMovieTests
{
    public IntroMovieTests() { Engine.Reset(); }

    [Fact]
    public void IntroMoviePlaysAndEnds()
    {
        bool ended = false;
        MoviePlayer.MoviePlayer.PlayMovie("movies/Intro.3gp", true, delegate { ended = true; });

        Engine.Frames(20);

        Assert.True(ended);
        Assert.Null(GameObject.Find("MoviePlayer"));
    }
}

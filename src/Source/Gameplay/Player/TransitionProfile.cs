namespace Normandy.Player
{
    /// <summary>
    /// The player's transition to the next blocking: the camera's flight along a trajectory and its time.
    /// </summary>
    public class TransitionProfile
    {
        public Trajectory camTrajectory;
        public float camFlightTime;
    }
}

/*
 * Holds a shot delay timer and a shot counter, both set together through the constructor.
 */
namespace Normandy.Player
{
    public class ShootingParam
    {
        public float _shotDelayTimer;
        public int _shotCounter;

        public ShootingParam(float shotDelayTimer, int shotCounter)
        {
            _shotDelayTimer = shotDelayTimer;
            _shotCounter = shotCounter;
        }
    }
}

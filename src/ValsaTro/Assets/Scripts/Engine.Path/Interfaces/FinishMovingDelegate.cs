public delegate void FinishMovingDelegate();

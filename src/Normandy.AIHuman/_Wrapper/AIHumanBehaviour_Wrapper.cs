/// <summary>
/// Empty subclass of AIHumanBehaviour; BulletCamera keeps killed enemies only as this type.
/// </summary>
public class AIHumanBehaviour_Wrapper : Normandy.AIHuman.AIHumanBehaviour { }

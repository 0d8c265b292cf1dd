/*
 * Exposes Normandy.AITank's AITankBehaviour as a global-namespace class with no added members.
 */
using Normandy.AITank;

public class AITankBehaviour_Wrapper : AITankBehaviour {}

/*
 * Serializable marker type deriving from DesignDummy with no members of its own.
 */
using System;
[Serializable]
public class AIHumanEscapePoint : DesignDummy
{
}

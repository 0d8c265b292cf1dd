// Part of the stand-in for uSequencer (WellFired), written from the game's callers: marks a script function that a
// sequence's timeline may call, with the name, category and icon that the sequencer's editor shows.
using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
public class uSequencerFunctionInfoAttribute : Attribute
{
    public string functionName;
    public string category;
    public string icon;
}

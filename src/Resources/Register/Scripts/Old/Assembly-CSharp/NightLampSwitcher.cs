/*
 * Marker type that inherits NotMandatoryEffect, so its object is removed unless full additional
 * particle effects are enabled.
 */
using UnityEngine;

public class NightLampSwitcher : NotMandatoryEffect {}

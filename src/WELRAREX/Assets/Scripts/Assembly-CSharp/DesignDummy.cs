/*
 * Concrete design dummy that adds nothing to BaseDesignDummy.
 */
using UnityEngine;

public class DesignDummy : BaseDesignDummy
{
}

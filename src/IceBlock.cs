/*
 * An ice tile kind, adding nothing to ScriptableTile.
 */
using UnityEngine;

public class IceBlock : ScriptableTile
{
}

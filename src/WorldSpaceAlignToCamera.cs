/*
 * Adds no behavior of its own; everything comes from the AlignToCamera base class.
 */
using UnityEngine;
using Ixrito.UI;

public class WorldSpaceAlignToCamera : AlignToCamera
{

}

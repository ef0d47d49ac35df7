/*
 * Mutable pair of integer x and y values, used as a grid cell reference.
 */
using UnityEngine;

public class IVector2
{
    public int x;
    public int y;
}

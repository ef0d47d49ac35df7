/*
 * Bundles a Vector3 position with a separate pair of integer coordinates.
 */
using UnityEngine;

public class tMousePos
{
    public Vector3 m_vec;
    public int m_ix;
    public int m_iy;
}

/*
 * Holds a planet's probe travel time in seconds, its size tier and whether it has been probed.
 */
using UnityEngine;

public class Planet {

    public int distance;
    public int size;

    public bool explored = false;

    public void Init(int inDistance, int inSize)
    {
        distance = inDistance;
        size = inSize;
    }
}

/*
 * An id paired with an integer max value, with no behavior of its own.
 */
using UnityEngine;

public class TrainInfo
{
    public int id;
    public int max ;
}

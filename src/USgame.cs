using UnityEngine;

/// <summary>
/// Runs the US board on object "SRUSGame"; usGameOn tells the ad object that this board is up.
/// </summary>
public class USgame : BoardRunner
{
     public bool usGameOn;


     void Start()
     {
          usGameOn = true;
     }
}

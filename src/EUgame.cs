using UnityEngine;

/// <summary>
/// Runs the EU board on object "SREUGame"; euGameOn tells the ad object that this board is up.
/// </summary>
public class EUgame : BoardRunner
{
     public bool euGameOn;


     void Start()
     {
          euGameOn = true;
     }
}

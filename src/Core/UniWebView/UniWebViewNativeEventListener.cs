 /*
  * Enums for a web view's transition edges, None included, and its two orientations.
  */
 using UnityEngine;
 
 public enum UniWebViewTransitionEdge {
     None,
     Top,
     Left,
     Bottom,
     Right
 }


public enum UniWebViewOrientation {
    Portrait,
    LandScape
}

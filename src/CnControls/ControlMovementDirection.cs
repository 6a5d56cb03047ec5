/*
 * Flags for movement axes; Both (3) equals Horizontal | Vertical, so a test for either bit matches
 * it.
 */
using UnityEngine;

namespace CnControls {
    [System.Flags]
    public enum ControlMovementDirection {
        Horizontal = 1, Vertical = 2, Both = 3
    }
}

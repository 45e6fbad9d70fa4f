using UnityEngine;

/// <summary>
/// Marks a competitor's MegaShapeFollow; the end of a race deactivates these, which stops them.
/// </summary>
public class AI_competitor : MonoBehaviour {
}

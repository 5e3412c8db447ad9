using UnityEngine;

/// <summary>
/// The wave's component beside its LineRenderer; StartWave enables it.
/// </summary>
public class WaveRenderer : MonoBehaviour {
}

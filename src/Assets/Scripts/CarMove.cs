/*
 * Declares an empty MonoBehaviour with no fields or per-frame behaviour.
 */
using UnityEngine;

public class CarMove : MonoBehaviour
{
}

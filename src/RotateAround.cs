using UnityEngine;

/// <summary>
/// Spins a dial's hand, and the white pin that is its child, about z at speedFactor degrees a
/// second.
/// </summary>
public class RotateAround : MonoBehaviour
{
    public GameObject whitepin;
    public int randomdirection;
    public float speedFactor;

    // Picked in Awake, not Start: test and Survival read it in their own Start.
    void Awake()
    {
        randomdirection = Random.Range(0, 2);
    }

    void Update()
    {
        transform.Rotate(0f, 0f, speedFactor * Time.deltaTime);
    }
}

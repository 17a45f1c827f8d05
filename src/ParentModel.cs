using UnityEngine;

/// <summary>
/// The pair of models for one parent: standing in the street and seated in the car.
/// </summary>
public class ParentModel : MonoBehaviour
{
    [SerializeField] public BaseCharacterController CatInStreet;
    [SerializeField] public BaseCharacterController CatInCar;
}

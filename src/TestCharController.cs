/*
 * Forwards mood requests to one character: happy returns to base after 2 s by default, while sad
 * passes false and stays until Base is called.
 */
using UnityEngine;

public class TestCharController : MonoBehaviour
{
    [SerializeField] BaseCharacterController _char;
    
    private void Sad()
    {
        _char.StandSad(false);
    }
    
    
    private void Base()
    {
        _char.StandBase();
    }
    
    private void Happy()
    {
        _char.StandHappy();
    }
}

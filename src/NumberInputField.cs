/*
 * Restricts the InputField on the same GameObject to integer characters when the component starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberInputField : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        InputField inputField = GetComponent<InputField>();
        inputField.characterValidation = InputField.CharacterValidation.Integer;
    }
}

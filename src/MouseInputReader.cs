/*
 * Each frame copies the camera action map's horizontal and vertical mouse values into the public
 * mouseInput vector, after Start takes those actions from the scene's InputHandler.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class MouseInputReader : MonoBehaviour
{
    PlayerInput.CameraActions controls;

    public Vector2 mouseInput;

    void Start()
    {
        PlayerInput input = FindObjectOfType<InputHandler>().GetPlayerInput();
        controls = input.Camera;
    }

    void Update()
    {
        mouseInput.x = controls.MouseX.ReadValue<float>();
        mouseInput.y = controls.MouseY.ReadValue<float>();
    }
}

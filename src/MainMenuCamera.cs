/*
 * Eases the menu camera toward one of five preset poses: ChangeCameraPose copies the chosen pose
 * transform's position and rotation as the target, and Update moves FocusTargetTransform and
 * rotates this object part of the remaining way each frame.
 */
using UnityEngine;

public class MainMenuCamera : MonoBehaviour
{
    public Transform FocusTargetTransform;
    public enum MenuCameraPose { Normal, PlayerFocused, ManagePlayers, AdminLobbyMode, PlayerOnRight }
    public MenuCameraPose cameraPose = MenuCameraPose.Normal;

    public Transform NormalPose;
    public Transform PlayerFocusedPose;
    public Transform ManagePlayersPose;
    public Transform AdminLobbyMode;
    public Transform PlayerOnRight;
    Vector3 targetPosition;
    Quaternion targetRotation;
    public float posLerpRate = 5;
    public float rotLerpRate = 5;


    void Start()
    {
        // Sets Normal as the first target, so the camera eases there from wherever it starts.
        ChangeCameraPose(MenuCameraPose.Normal);
    }

    public void ChangeCameraPose(MenuCameraPose pose)
    {
        switch (pose)
        {
            case MenuCameraPose.Normal:
                targetPosition = NormalPose.position;
                targetRotation = NormalPose.rotation;
                break;

            case MenuCameraPose.PlayerFocused:
                targetPosition = PlayerFocusedPose.position;
                targetRotation = PlayerFocusedPose.rotation;
                break;

            case MenuCameraPose.ManagePlayers:
                targetPosition = ManagePlayersPose.position;
                targetRotation = ManagePlayersPose.rotation;
                break;
            case MenuCameraPose.AdminLobbyMode:
                targetPosition = AdminLobbyMode.position;
                targetRotation = AdminLobbyMode.rotation;
                break;
            case MenuCameraPose.PlayerOnRight:
                targetPosition = PlayerOnRight.position;
                targetRotation = PlayerOnRight.rotation;
                break;
        }
    }

    void Update()
    {
        // Lerping by rate times deltaTime is an exponential ease: with rate 5 at 60 frames per
        // second about 8% of the remaining distance is covered each frame, so motion slows near
        // the pose.
        FocusTargetTransform.localPosition = Vector3.Lerp(FocusTargetTransform.localPosition, targetPosition, posLerpRate * Time.deltaTime);
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, rotLerpRate * Time.deltaTime);
    }
}

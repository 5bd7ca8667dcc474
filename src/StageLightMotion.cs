/*
 * Sweeps a stage light by turning its first child about Y and that child's first child about X.
 * Each axis reverses direction on its own timer, pausing for holdTime before each reversal. Start
 * colours the light's shadow and mesh, randomises the timings and starting directions, and begins
 * moving after a random delay of up to five seconds.
 */
using System.Collections;
using UnityEngine;

public class StageLightMotion : MonoBehaviour
{
    Transform xRot, yRot;
    public float xDirChangeTime = 5, yDirChangeTime = 4, speed = 10, holdTime = 0.5f;
    int xDir  = 1, yDir = 1;
    public Color spotColor;
    bool canMove, firstX = true, firstY = true;

    private void Start()
    {
        // setting materials color
        transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<LostPolygon.SwiftShadows.SwiftShadow>().InitialColor = spotColor;
        transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<MeshRenderer>().material.color = spotColor;

        // Adds a random offset between -0.5 and +0.5 seconds, so 5 becomes 4.5 to 5.5 and lights
        // drift out of step.
        xDirChangeTime = (xDirChangeTime - 0.5f) + Random.value;
        yDirChangeTime = (yDirChangeTime - 0.5f) + Random.value;

        xDir = Random.value > 0.5f ? 1 : -1;
        yDir = Random.value > 0.5f ? 1 : -1;

        xRot = transform.GetChild(0);
        yRot = transform.GetChild(0).GetChild(0);

        Invoke("StartMoving", Random.value * 5);
    }

    void StartMoving()
    {
        canMove = true;
        StartCoroutine(ChangeXDir());
        StartCoroutine(ChangeYDir());
    }

    private void Update()
    {
        if (canMove)
        {
            xRot.Rotate(Vector3.up * xDir * speed * Time.deltaTime);
            yRot.Rotate(Vector3.right * yDir * speed * Time.deltaTime);
        }
    }



    /// <summary>
    /// Stops this axis for holdTime, then resumes in the opposite direction. The first run waits
    /// only half the interval, so the light moves half a sweep one way and then full sweeps back
    /// and forth, centred on its starting angle. The coroutine then restarts itself.
    /// </summary>
    IEnumerator ChangeXDir()
    {
        int tempXdir = xDir;
        xDir = 0;
        yield return new WaitForSeconds(holdTime); // rotation holding time
        xDir = tempXdir;
        xDir = -xDir;
        if (firstX) { yield return new WaitForSeconds(xDirChangeTime / 2); firstX = false; }
        else yield return new WaitForSeconds(xDirChangeTime);
        StartCoroutine(ChangeXDir());
    }

    IEnumerator ChangeYDir()
    {
        int tempYdir = yDir;
        yDir = 0;
        yield return new WaitForSeconds(holdTime); // rotation holding time
        yDir = tempYdir;
        yDir = -yDir;
        if (firstY) { yield return new WaitForSeconds(yDirChangeTime / 2); firstY = false; }
        else yield return new WaitForSeconds(yDirChangeTime);
        StartCoroutine(ChangeYDir());
    }
}

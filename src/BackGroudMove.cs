/*
 * On start, if the attached Image has a sprite, moves the object's local position to random points
 * between point1 and point2, each move taking MoveTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/* This script moves a GameObject
 * ****/
public class BackGroudMove : MonoBehaviour
{
    public Vector2 point1;
    public Vector2 point2;
    public float MoveTime;
    private float deltaTime;
    void Start()
    {
        Image image = GetComponent<Image>();
        if (image && image.sprite != null)
        {
            SetDoMove();
        }
    }
    //the Picture move function
    private void SetDoMove()
    {
        float xPoint = Random.Range(point1.x, point2.x);
        float yPoint = Random.Range(point1.y, point2.y);
        // Local z is set to 0, and each finished tween starts the next move.
        transform.DOLocalMove(new Vector3(xPoint, yPoint, 0), MoveTime).OnComplete(() => SetDoMove());
    }
}

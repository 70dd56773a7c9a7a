/*
 * Animates a 3D world label. It turns to face the camera while the player boat (or, without one,
 * the camera) is within 15 units, and can bob up and down around bouncePos or pulse its X and Y
 * scale on one shared sine wave.
 */
using UnityEngine;

public class gui3d : MonoBehaviour {

    public bool billBoard;
    public bool fixedAngle;
    public Vector3 fixedAngle3;
    public bool bounceScale;
    public bool bounceY; 
    public float bounceScaleUp;
    public float bounceFreq;


    private Transform mainCam;
    private GameObject playerBoat;

    //--- Animation intialziied values , for effetrs
    [HideInInspector]
    public Vector3 homePos;

    [HideInInspector]
    public Vector3 bouncePos;

    private Vector3 homeScale;

    void Start() {
        mainCam = Camera.mainCamera.transform;
        playerBoat = GameObject.FindGameObjectWithTag("PlayerBoat");

        if (fixedAngle) {
            this.transform.rotation = Quaternion.Euler(fixedAngle3);
        }
        // Billboarding disables fixedAngle after the fixed rotation above has been applied;
        // bounceY likewise switches off bounceScale.
        if (billBoard) {
            fixedAngle = false;
        }
        if (bounceY) {
            bounceScale = false;
        }
        homePos = this.transform.position;
        // Other code can move the bob center through bouncePos; Update re-adds the offset every
        // frame.
        bouncePos = homePos;
        homeScale = this.transform.localScale;
     }

    void Update() {
       if (billBoard) {
          Vector3 dif;
          if (playerBoat != null) {
              dif = playerBoat.transform.position - this.transform.position;
          } else {
              dif = mainCam.position - this.transform.position;
          }
          if (dif.sqrMagnitude < (15 * 15)) {
              dif = mainCam.position - this.transform.position;
              this.transform.forward = -dif.normalized;
          }
      }

        if (bounceY) {
            Vector3 bounce = bouncePos;
            // 6.2 is close to 2π, so bounceFreq is roughly cycles per second and bounceScaleUp is
            // the amplitude.
            bounce.y += (Mathf.Sin(6.2f * bounceFreq * Time.time) * bounceScaleUp);
            this.transform.position = bounce;
        }
        if (bounceScale) {
            Vector3 selScale = homeScale;
            selScale.x += (Mathf.Sin(6.2f * bounceFreq * Time.time) * bounceScaleUp);
            selScale.y = selScale.x;
            this.transform.localScale = selScale;
        }
    }  
}

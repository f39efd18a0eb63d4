/*
 * Handles the player car's crash into a giantBalls-tagged object. Start makes this car the RCC
 * camera's target and finds a tagged child to use as the crash camera. The first such collision
 * slows time to 0.1 and ramps it back, spawns explosion and smoke, flings the car parts loose and
 * switches to the animated crash camera. Two seconds later stopCamAnim marks the level lost
 * through LevelManager, and it restores the main camera a second after that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour {

    public GameObject Camera;
    public string CameraSearchTag;
    public GameObject Smoke;
    public GameObject Explosion;
    public GameObject[] carPart;
    /// <summary>
    /// Set on the first crash so that later collisions do nothing.
    /// </summary>
    bool isdead;


    // Use this for initialization
    void Start () {
        LevelManager.instance.rccCameraObj.GetComponent<RCC_Camera>().playerCar = gameObject.transform;
        if(CameraSearchTag != null)
        {
            FindObjectwithTag(CameraSearchTag);
        }
       
	}

    public void FindObjectwithTag(string _tag)
    {
        Transform parent = transform;
        GetChildObject(parent, _tag);
    }
    /// <summary>
    /// Searches only the direct children of parent and keeps the first whose tag matches; Camera is
    /// left unchanged if none does.
    /// </summary>
    public void GetChildObject(Transform parent, string _tag)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.tag == _tag)
            {
                Camera = child.gameObject;
                break;
            }

        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag == "giantBalls" && !isdead)
        {
            // Slow down time
            Time.timeScale = 0.1f;
            if (!isdead)
               StartCoroutine(Timechange());


            isdead = true;
            GetComponent<RCC_CarControllerV3>().useNOS = false;
            GetComponent<RCC_CarControllerV3>().ApplyEngineSound(0);
            gameObject.transform.GetChild(0).gameObject.SetActive(true);
            Camera.SetActive(true);
            LevelManager.instance.rccCamera.SetActive(false);
            Camera.GetComponent<Animator>().Play("CamAnim");
            StartCoroutine(stopCamAnim());
            GameObject EXP_cache = Instantiate(Explosion, transform.position + transform.forward * 2, transform.rotation);
            EXP_cache.transform.parent = gameObject.transform;
            GameObject Smoke_cache = Instantiate(Smoke, transform.position + transform.forward * 2, transform.rotation);
            Smoke_cache.transform.parent = gameObject.transform;
            // Each part is detached from the car and turned into a physics body that is pushed up
            // and to the right.
            foreach (GameObject part in carPart)
            {
                part.transform.parent = null;
                part.GetComponent<MeshCollider>().enabled = true;
                part.GetComponent<Rigidbody>().isKinematic = false;
                part.GetComponent<Rigidbody>().AddForce(Vector3.up * 3000 + Vector3.right * 3000);

            }

        }
    }

    private IEnumerator stopCamAnim()
    {
        yield return new WaitForSeconds(2);

        GameManager.Instance.GameStatus = "Loose";
        LevelManager.instance.OnLevelCheck();
        yield return new WaitForSeconds(1);
        Camera.SetActive(false);
        LevelManager.instance.rccCamera.SetActive(true);
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so at scale 0.1 the first half-second wait lasts about five
    /// real seconds. After that the scale rises by 0.1 every tenth of a scaled second until it
    /// reaches 1.
    /// </summary>
    IEnumerator Timechange()
    {
        print("Time scale is run");
        yield return new WaitForSeconds(0.5f);
        while (Time.timeScale < 1)
        {
            Time.timeScale += 0.1f;

            yield return new WaitForSeconds(0.1f);
            print(Time.timeScale.ToString());
        }

    }


}

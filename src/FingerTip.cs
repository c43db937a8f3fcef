/*
 * Starts the tip animation in its firstLevel state; DisabledFingerTip hides the tip and removes
 * this component's object.
 */
using UnityEngine;
public class FingerTip : MonoBehaviour
{
    public GameObject fingerTip;
    Animator fingerTip_anim;
    void Start()
    {
        fingerTip_anim = fingerTip.GetComponent<Animator>();
        fingerTip_anim.SetBool("firstLevel", true);
    }
    public void DisabledFingerTip()
    {
        fingerTip.SetActive(false);
        Destroy(gameObject);
    }
}

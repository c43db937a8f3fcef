/*
 * Every frame, in the editor as well, copies each entry's gradient into the color over lifetime of
 * every particle system that entry lists.
 */
using UnityEngine;
using System;
[ExecuteInEditMode]
public class particleColorChanger : MonoBehaviour
{
    [Serializable]
    public class colorChange
    {
        public string Name;
        public ParticleSystem[] colored_ParticleSystem;
        public Gradient customer_Gradient;
    }
    public colorChange[] colorChangeList;
    void Update()
    {
        for (int i = 0; i < colorChangeList.Length; i++)
        {
            for (int ii = 0; ii < colorChangeList[i].colored_ParticleSystem.Length; ii++)
            {
                // The module is a handle to the particle system, so assigning to this local
                // changes the system itself.
                ParticleSystem.ColorOverLifetimeModule col = colorChangeList[i].colored_ParticleSystem[ii].colorOverLifetime;
                col.color = colorChangeList[i].customer_Gradient;
            }
        }
    }
}

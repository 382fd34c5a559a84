/*
 * EventVideo applies a scripted scene change. It enables every object in EnableObject, then
 * disables every object in DisableObject, then plays each entry's named clip on its Animation.
 * Since disabling comes second, an object listed in both arrays ends up disabled.
 */
using UnityEngine;
using System;

public class EventPath : MonoBehaviour 
{
    public GameObject[] EnableObject;
    public GameObject[] DisableObject;
    public AnimObject[] AnimObjects;

    [Serializable]
    public class AnimObject
    {
        public string Name;
        public Animation ComponentAnimation;
        public string NameAnimation;
    }

    public void EventVideo()
    {
        if (EnableObject != null)
        {
            for (int i = 0; i <= EnableObject.Length - 1; i++)
            {
                EnableObject[i].SetActive(true);
            }
        }
        if (DisableObject != null)
        {
            for (int i = 0; i <= DisableObject.Length - 1; i++)
            {
                DisableObject[i].SetActive(false);
            }
        }
        if (AnimObjects != null)
        {
            for (int i = 0; i <= AnimObjects.Length - 1; i++)
            {
                // Entries without an Animation component are skipped, and a null array is skipped
                // as a whole.
                if (AnimObjects[i].ComponentAnimation!=null)
                {
                    AnimObjects[i].ComponentAnimation.Play(AnimObjects[i].NameAnimation);    
                }
                
            }
        }
    }
}

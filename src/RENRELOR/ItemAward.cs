/*
 * Declares an award item controller that adds nothing to its base.
 */
using UnityEngine;
using UnityEngine.UI;
using RENRELOR;

namespace RENRELOR
{
    public class ItemAward : ARController
    {
       
    }
}

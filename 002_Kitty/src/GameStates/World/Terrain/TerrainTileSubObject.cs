/*
 * Decorative object on a terrain tile, driven by its Animator. On Start it gives the animator a
 * random float so separate copies can vary. Destroy either removes the GameObject at once or sets
 * a destroy trigger and removes it when the named state exits.
 */
using UnityEngine;

using Kitty.Events;

namespace Kitty.GameStates.World.Terrain
{
    /// <summary>
    /// A decorative 'sub-object' that sits on some terrain. Can also support playing special
    /// animations when terrain events occur.
    /// </summary>
    public class TerrainTileSubObject : MonoBehaviour
    {
        [Tooltip("Animator that is updated by terrain events")]
        [SerializeField]
        private Animator animator;
        
        [Tooltip("Float parameter that will be set to a random value between 0.0 and 1.0 on start")]
        [SerializeField]
        private string randomParamName = "Random";
        
        [Tooltip("Trigger parameter that will be set when this object is destroyed")]
        [SerializeField]
        private string destroyParamName = "Destroy";
        
        [Tooltip("State name for which this object will wait to exit before removing itself from the scene")]
        [SerializeField]
        private string destroyStateName = "Destroy";
        
        public void Destroy(bool immediate = false)
        {
            if (immediate)
            {
                Object.Destroy(gameObject);
            }
            else
            {
                // The exit callback is registered before the trigger is set; if the animator never
                // leaves destroyStateName, the object stays in the scene.
                AnimationStateEvents.RespondExit(animator, destroyStateName, (args) => { Object.Destroy(gameObject); });
                animator.SetTrigger(destroyParamName);
            }
        }
        
        // Use this for initialization
        void Start()
        {
            // Random.value lies in 0..1 inclusive.
            animator.SetFloat(randomParamName, UnityEngine.Random.value);
        }
    }
}

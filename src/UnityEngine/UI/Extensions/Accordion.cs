/*
 * Holds an accordion group's transition settings: Instant or Tween, and a duration that defaults
 * to 0.3 seconds, exposed as properties over serialized fields. The required components make Unity
 * add a vertical layout, a content size fitter and a toggle group alongside it.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(VerticalLayoutGroup))]
    [RequireComponent(typeof(ContentSizeFitter))]
    [RequireComponent(typeof(ToggleGroup))]
    [AddComponentMenu("UI/Extensions/Accordion/Accordion Group")]
    public class Accordion : MonoBehaviour
    {

        public enum Transition { Instant, Tween }

        [SerializeField]
        private Transition m_Transition = Transition.Instant;
        [SerializeField]
        private float m_TransitionDuration = 0.3f;
    

        public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
        
        public float transitionDuration { get { return m_TransitionDuration; } set { m_TransitionDuration = value; } }
    
    }
}

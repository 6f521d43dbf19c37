// Stand-in for the Unity engine: BaseEventData and AxisEventData of the UI event system.
namespace UnityEngine.EventSystems
{
    public enum MoveDirection
    {
        Left = 0,
        Up = 1,
        Right = 2,
        Down = 3,
        None = 4
    }

    public abstract class AbstractEventData
    {
        protected bool m_Used;

        public virtual bool used { get { return m_Used; } }

        public virtual void Reset() { m_Used = false; }

        public virtual void Use() { m_Used = true; }
    }

    /// <summary>
    /// Unity's BaseEventData also offers currentInputModule and selectedObject; this one carries
    /// only the event system.
    /// </summary>
    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public EventSystem eventSystem { get { return m_EventSystem; } }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
            moveVector = Vector2.zero;
            moveDir = MoveDirection.None;
        }

        public Vector2 moveVector { get; set; }

        public MoveDirection moveDir { get; set; }
    }
}

/*
 * Base MonoBehaviour for machines whose states are named by strings. A subclass registers states
 * with enter, update and exit callbacks, registers the allowed transitions between them, then
 * picks an entry state. Each frame Update runs the current state's update callback. GoToState
 * moves only along a registered transition, calling the old state's exit, then the transition
 * callback, then the new state's enter. Unknown states or transitions are logged and the current
 * state stays unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
public class FSM : MonoBehaviour 
{
// Callbacks
    public delegate void FSMStateEvent();
    public delegate void FSMTransitionEvent();

// Variable
    private FSM_State m_oCurrentState;
    /// <summary>
    /// States keyed by the name given to AddState; GoToState looks up targets here by name.
    /// </summary>
    private Dictionary<string, FSM_State> m_oaFSMStates = new Dictionary<string, FSM_State>();

// Methods
	protected virtual void Start () 
	{
	}

	protected virtual void Update() 
	{
        if(m_oCurrentState != null)
            m_oCurrentState.Update();
	}

    /// <summary>
    /// Enters the state directly, with no exit callback on any previous state and no transition
    /// callback.
    /// </summary>
    protected void SetEntryState(string sEntryState)
    {
        if(!m_oaFSMStates.ContainsKey(sEntryState))
        {
            Debug.LogError("FSM SetEntryState Error - Missing state " + sEntryState);
            return;
        }

        m_oCurrentState = m_oaFSMStates[sEntryState];
        m_oCurrentState.Enter();
    }

    /// <summary>
    /// Reads the current state's transitions, so SetEntryState must have run first.
    /// </summary>
    protected void GoToState(string sNextSate)
    {
        if(!m_oaFSMStates.ContainsKey(sNextSate))
        {
            Debug.LogError("FSM GoToState Error - Missing state " + sNextSate);
            return;
        }

        if(!m_oCurrentState.m_aoTransition.ContainsKey(sNextSate))
        {
            Debug.LogError("FSM GoToState Error - Missing transition from state " 
                           + m_oCurrentState.m_sStateName + " to state " + sNextSate);
            return;
        }

        // Exit runs before the transition callback, and the new state becomes current just before
        // its enter callback runs.
        m_oCurrentState.Exit();
        m_oCurrentState.m_aoTransition[sNextSate].ExecuteTransition();

        m_oCurrentState = m_oaFSMStates[sNextSate];
        m_oCurrentState.Enter();
    }

    /// <summary>
    /// A duplicate name is logged and the first registration is kept; null callbacks are accepted.
    /// </summary>
    protected void AddState(string sStateName, FSMStateEvent oOnEnter, FSMStateEvent oOnUpdate, FSMStateEvent oOnExit)
    {
        if(m_oaFSMStates.ContainsKey(sStateName))
        {
            Debug.LogError("FSM AddState Error - Duplicated state " + sStateName + " added to the same class");
            return;
        }

        FSM_State oNewState = new FSM_State();
        oNewState.OnStateEnter += oOnEnter;
        oNewState.OnStateUpdate += oOnUpdate;
        oNewState.OnStateExit += oOnExit;
        oNewState.m_aoTransition = new Dictionary<string, FSM_Transition>();
        oNewState.m_sStateName = sStateName;

        m_oaFSMStates.Add(sStateName, oNewState);
    }

    /// <summary>
    /// Both states must already exist, so AddState calls come before AddTransition; a transition
    /// from a state to itself is accepted and re-runs exit and enter.
    /// </summary>
    protected void AddTransition(string sFromState, string sToState, FSMTransitionEvent oOnTransition = null)
    {
        if(!m_oaFSMStates.ContainsKey(sFromState) || !m_oaFSMStates.ContainsKey(sToState))
        {
            Debug.LogError("FSM AddTransition Error - FromState or ToState doesn't exist");
            return;
        }

        m_oaFSMStates[sFromState].AddTransition(sToState, m_oaFSMStates[sToState], oOnTransition);
    }

    /// <summary>
    /// Returns false for unknown names as well as for known states that are not current.
    /// </summary>
    protected bool IsInState(string sStateName)
    {
        if(m_oaFSMStates.ContainsKey(sStateName) && m_oaFSMStates[sStateName] == m_oCurrentState)
            return true;
        else
            return false;
    }

// Class
    public class FSM_Transition
    {
    // Callback
        public event FSMTransitionEvent OnTrasition;

    // Variables
        public FSM_State m_oNextState;

    // Methods
        public void ExecuteTransition()
        {
            // A transition added without a callback leaves the event null, so nothing runs here.
            if(OnTrasition != null)
                OnTrasition();
        }
    }

    /// <summary>
    /// Holds one state's callbacks and its outgoing transitions, keyed by target state name.
    /// </summary>
    public class FSM_State
    {
    // Callbacks
        public event FSMStateEvent OnStateEnter;
        public event FSMStateEvent OnStateUpdate;
        public event FSMStateEvent OnStateExit;

    // Variables
        public Dictionary<string, FSM_Transition> m_aoTransition;
        public string m_sStateName; // for fast retrieve debugging reason

    // Methods
        public void AddTransition(string sToState, FSM_State oToState, FSMTransitionEvent oOnTransition)
        {
            // A second transition to the same target is logged and dropped, keeping the first
            // one's callback.
            if(m_aoTransition.ContainsKey(sToState))
            {
                Debug.LogError("FSM AddTransition Error - Duplicated transition " + sToState);
                return;
            }

            FSM_Transition oNewTransition = new FSM_Transition();
            oNewTransition.m_oNextState = oToState;
            oNewTransition.OnTrasition += oOnTransition;

            m_aoTransition.Add(sToState, oNewTransition);
        }

        public void Enter()
        {
            if(OnStateEnter != null)
                OnStateEnter();
        }

        public void Exit()
        {
            if(OnStateExit != null)
                OnStateExit();
        }

        public void Update()
        {
            if(OnStateUpdate != null)
                OnStateUpdate();
        }
    }
}

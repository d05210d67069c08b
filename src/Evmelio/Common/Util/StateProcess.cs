/*
 * Runs a string-keyed state machine in which the current state's StateFunction is called once per
 * Update and returns the name of the next state. Every registered state also owns ten bools and
 * one string that its function can use through CurBool and CurStr, and these are cleared whenever
 * the machine leaves that state. Callers register states, call Reset with the starting state, then
 * call Update each frame until Finished is set.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evmelio.Common.Util
{
    /// <summary>
    /// コルーチンでステートを実現するのではなく、ステートマシンパターン
    /// </summary>
    public class StateProcess
    {
        public const int PARAM_COUNT = 10;

        protected Dictionary<string, StateFunction> mStateDic = new Dictionary<string, StateFunction>();
        public Dictionary<string, List<bool>> BoolParams = new Dictionary<string, List<bool>>();
        public Dictionary<string, string> StrParams = new Dictionary<string, string>();

        protected string mCurrentState = string.Empty;
        protected string mLastState = string.Empty;
        protected bool mFinished;
        protected float mCurStateElapsedTime;

        /// <summary>
        /// Throws KeyNotFoundException if the current state was never registered.
        /// </summary>
        public List<bool> CurBool { get { return BoolParams[mCurrentState]; } }
        public string CurStr
        {
            get { return StrParams[mCurrentState]; }
            set { StrParams[mCurrentState] = value; }
        }

        public bool Finished
        {
            get { return mFinished; }
            set { mFinished = value; }
        }
        public float CurStateElapsedTime
        {
            get { return mCurStateElapsedTime; }
            set { mCurStateElapsedTime = value; }
        }

        public string CurrentState
        {
            get { return mCurrentState; }
            set { mCurrentState = value; }
        }

        public string LastState
        {
            get { return mLastState; }
        }

        public void Clear()
        {
            mStateDic.Clear();
            BoolParams.Clear();
            StrParams.Clear();
            mCurrentState = mLastState = string.Empty;
            Finished = false;
            mCurStateElapsedTime = 0.0f;
        }

        /// <summary>
        /// Unlike Clear, keeps the registered functions and parameter slots and only zeroes them;
        /// the state is not checked against registered names, so an unknown one makes the next
        /// Update throw.
        /// </summary>
        public void Reset(string state)
        {
            mCurrentState = mLastState = state;
            List<string> keyList = new List<string>(BoolParams.Keys);
            foreach(string key in keyList)
            {
                for (var i = 0; i < BoolParams[key].Count; i++)
                {
                    BoolParams[key][i] = false;
                }
            }
            keyList = new List<string>(StrParams.Keys);
            foreach (string key in keyList)
            {
                StrParams[key] = string.Empty;
            }

            Finished = false;
            CurStateElapsedTime = 0.0f;
        }

        public delegate string StateFunction(StateProcess owner);

        public void RegisterState(string state, StateFunction func)
        {
            // Registering a name again replaces its function and gives it fresh, all-false
            // parameters.
            mStateDic[state] = func;
            BoolParams[state] = new List<bool>(PARAM_COUNT);
            for (var i = 0; i < PARAM_COUNT; i++)
            {
                BoolParams[state].Add(false);
            }
            StrParams[state] = string.Empty;
        }

        public void Update()
        {
            if (Finished)
                return;

            int step = mStateDic.Count;
            if (step == 0)
                return;

            if (string.IsNullOrEmpty(mCurrentState))
            {
                Debug.LogError("please reset the original state before update");
                return;
            }

            var nextState = mStateDic[mCurrentState].Invoke(this);
            // On a change the elapsed time restarts at zero and the state being left loses its
            // bools and string, so Idle returning Run clears Idle's slots and makes LastState
            // Idle; staying in a state adds this frame's deltaTime instead.
            if (nextState != mCurrentState)
            {
                CurStateElapsedTime = 0;
                for (var i = 0; i < BoolParams[mCurrentState].Count; i++)
                {
                    BoolParams[mCurrentState][i] = false;
                }
                StrParams[mCurrentState] = string.Empty;
                
                mLastState = mCurrentState;
            }
            else
            {
                CurStateElapsedTime += Time.deltaTime;
            }

            // An unregistered return value is only logged: the machine stays in the current state,
            // though its parameters were already cleared and LastState already set above.
            if (!mStateDic.ContainsKey(nextState))
            {
                Debug.LogError("erro state function in State Process， step: " + mCurrentState + "ret:" + nextState + " len:" + step);
                return;
            }

            mCurrentState = nextState;
        }
    }
}

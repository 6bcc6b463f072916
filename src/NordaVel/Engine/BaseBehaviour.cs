/*
 * Base component that runs the CheckDependencies hook from Awake only in debug builds, where
 * subclasses check their references with IsAssigned.
 */
using System;
using UnityEngine;

namespace NordaVel.Engine
{
    public class BaseBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
            if (Debug.isDebugBuild)
            {
                CheckDependencies();
            }
        }

        protected virtual void CheckDependencies() {}

        protected void IsAssigned(System.Object obj)
        {
            string format = "Object \"{0}\" must be assigned";
        }
    }
}

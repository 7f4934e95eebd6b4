/*
 * Defines the build actions, the joint materials and the interface through which building state is
 * read and a build is run, undone, cleared or restarted.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    public enum ActionType { Anchor, Wheel, Roll, Rocket, Move } 

    public enum JointMaterial { Steel, Spring }
    public interface IBuildingHandler
    {
        GameObject SelectedAnchor { get; set; }
        List<Process> LastProcesses { get; set; }
        JointMaterial JMaterial { get; set; }
        ActionType Action { get; set; }
        void Go();
        void Clear();
        void Undo();
        void DeleteAnchor(GameObject anchor);
        void Restart(bool play = false);
    }
}

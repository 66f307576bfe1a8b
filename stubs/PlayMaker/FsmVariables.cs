// Stand-in for the Fsm variable types of HutongGames.PlayMaker (PlayMaker, a state machine library): a boxed value
// an action reads through Value, set from code by implicit conversion from the raw value. Written for this project.
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public abstract class NamedVariable
    {
    }

    [Serializable]
    public class FsmString : NamedVariable
    {
        string value = "";
        public string Value { get { return value; } set { this.value = value ?? ""; } }
        public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
        public override string ToString() { return value; }
    }

    [Serializable]
    public class FsmInt : NamedVariable
    {
        public int Value;
        public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
        public override string ToString() { return Value.ToString(); }
    }

    [Serializable]
    public class FsmBool : NamedVariable
    {
        public bool Value;
        public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
        public override string ToString() { return Value.ToString(); }
    }

    [Serializable]
    public class FsmFloat : NamedVariable
    {
        public float Value;
        public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
        public override string ToString() { return Value.ToString(); }
    }

    [Serializable]
    public class FsmVector2 : NamedVariable
    {
        public Vector2 Value;
        public static implicit operator FsmVector2(Vector2 value) { return new FsmVector2 { Value = value }; }
        public override string ToString() { return Value.ToString(); }
    }

    [Serializable]
    public class FsmVector3 : NamedVariable
    {
        public Vector3 Value;
        public static implicit operator FsmVector3(Vector3 value) { return new FsmVector3 { Value = value }; }
        public override string ToString() { return Value.ToString(); }
    }

    [Serializable]
    public class FsmGameObject : NamedVariable
    {
        public GameObject Value;
        public static implicit operator FsmGameObject(GameObject value) { return new FsmGameObject { Value = value }; }
        public override string ToString() { return Value != null ? Value.name : "None"; }
    }
}

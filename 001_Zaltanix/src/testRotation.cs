using UnityEngine;
using DG.Tweening;

public class testRotation: MonoBehaviour {
    
    public GameObject Rays;
    public testRotation(){
    }
    private void  Start (){
        // Adds 360 degrees around local Z every 10 seconds; infinite incremental loops with linear
        // easing give a steady, endless spin.
        Rays.GetComponent< RectTransform > ().DORotate (new Vector3(0,0,360),10,RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
    }
    private void  Update (){
    }
}

using UnityEngine;
using System;

public class MSA_LoadSceneAsync : MultiStateAnimation.AnimationState {

    public MSA_LoadSceneAsync(String name) : base() {
        
        Application.LoadLevelAsync(name);
    }
}

using UnityEngine;
using System;

public class MSA_LoadScene : MultiStateAnimation.AnimationState {

    public MSA_LoadScene(String name) : base() {
        Application.LoadLevel(name);
    }
}

/*
 * When this state begins, it starts loading the named scene asynchronously, discards the returned
 * operation, then runs the base begin logic.
 */
using UnityEngine;
using System;

public class MSA_LoadSceneAsync : MultiStateAnimation.AnimationState {

    public MSA_LoadSceneAsync(String name) : base() {
        this.name = name;
    }

    public override void BeginAnimation() {
        
        Application.LoadLevelAsync(name);
        base.BeginAnimation();
    }

    private String name;
}

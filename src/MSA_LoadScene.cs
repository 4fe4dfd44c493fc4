/*
 * When this state begins, it loads the named scene through Application.LoadLevel, then runs the
 * base begin logic.
 */
using UnityEngine;
using System;

public class MSA_LoadScene : MultiStateAnimation.AnimationState {

    public MSA_LoadScene(String name) : base() {
        this.name = name;
    }

    public override void BeginAnimation() {
        Application.LoadLevel(name);
        base.BeginAnimation();
    }

    private String name;
}

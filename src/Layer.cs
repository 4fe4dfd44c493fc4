// Project layer indices, as set on gameObject.layer (9 holds the hidden, next and particle marbles)
public enum Layer
{
    ParticleFx = 9,
}

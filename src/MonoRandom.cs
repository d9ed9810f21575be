using System;

/// <summary>
/// The game's seeded generator. It is Mono's System.Random, so one seed gives one layout on every
/// run and machine.
/// </summary>
public class MonoRandom : Random
{
    public MonoRandom()
    {
    }

    public MonoRandom(int seed) : base(seed)
    {
    }
}

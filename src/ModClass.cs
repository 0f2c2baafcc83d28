using System;

// A user attack's modifier; no attack sets one yet.
[Serializable]
public class ModClass
{
}

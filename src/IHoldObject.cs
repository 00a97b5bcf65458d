/*
 * Contract for objects that take Unity rigidbodies, list those held and report acceptance.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IHoldObject
{
    bool Hold(Rigidbody held);
    IEnumerable<Rigidbody> Held { get; }
    bool IsAccepting();
}

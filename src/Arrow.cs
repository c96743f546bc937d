/*
 * Arrow adds nothing to Bullet, but as its own type it lets ArrowDeathPipe request arrows from the
 * pool separately.
 */
using UnityEngine;

public class Arrow : Bullet
{
}

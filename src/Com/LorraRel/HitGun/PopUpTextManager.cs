/*
 * Empty component that declares no fields or methods.
 */
using UnityEngine;
using DG.Tweening;

namespace Com.LorraRel.HitGun
{
    public class PopUpTextManager : MonoBehaviour
    {
    }
}

/*
 * Declares an empty MonoBehaviour component with no fields or callbacks.
 */
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class TestAnimation : MonoBehaviour {


}

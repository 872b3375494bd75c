/*
 * Declares a generic callback that receives one result, restricted to types implementing IResult.
 */
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}

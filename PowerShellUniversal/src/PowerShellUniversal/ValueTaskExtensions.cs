/*
 * Runs value tasks to completion synchronously via Nito.AsyncEx AsyncContext.Run, blocking the
 * caller until the result is ready. The Response overloads unwrap Value, turning NotFound into
 * default(T) or, if asked, into ObjectNotFoundException.
 */
using System;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace PowerShellUniversal
{
    public static class ValueTaskExtensions
    {
        public static T ToResult<T>(this ValueTask<Response<T>> valueTask)
        {
            var result = AsyncContext.Run(() => valueTask.AsTask());

            // NotFound yields default(T), such as null for a class or 0 for int; every other
            // response type returns Value.
            if (result.Type == ResponseType.NotFound)
            {
                return default;
            }
            else
            {
                return result.Value;
            }
        }

        /// <summary>
        /// With throwExceptions false this matches the overload above.
        /// </summary>
        public static T ToResult<T>(this ValueTask<Response<T>> valueTask, bool throwExceptions)
        {
            var result = AsyncContext.Run(() => valueTask.AsTask());

            if (result.Type == ResponseType.NotFound)
            {
                if (throwExceptions)
                {
                    throw new ObjectNotFoundException();
                }
                return default;
            }
            else
            {
                return result.Value;
            }
        }

        /// <summary>
        /// The ValueTask is consumed by AsTask here and must not be awaited again afterwards.
        /// </summary>
        public static T ToResult<T>(this ValueTask<T> valueTask)
        {
            var result = AsyncContext.Run(() => valueTask.AsTask());
            return result;
        }

        public static void ToResult(this ValueTask valueTask)
        {
            AsyncContext.Run(() => valueTask.AsTask());
        }
    }
}

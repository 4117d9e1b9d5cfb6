using System;
using System.Web;

namespace NortaVio.DSS.Common.Web.Applications {
    /// <summary>
    /// Расширения для <see cref="HttpApplicationState"/>.
    /// </summary>
    public static class HttpApplicationStateExtensions {
        /// <summary>
        /// Получить объект <see cref="WebPageCustomization"/> из <see cref="HttpApplicationState"/>.
        /// </summary>
        /// <typeparam name="T"><see cref="WebPageCustomization"/>.</typeparam>
        /// <param name="applicationState"><see cref="HttpApplicationState"/>.</param>
        /// <param name="key">Ключ объекта в состоянии приложения.</param>
        /// <returns>Объект из <see cref="HttpApplicationState"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// Объект <paramref name="applicationState"/> равен <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Параметр <paramref name="key"/> равен <see langword="null"/>.
        /// </exception>
        public static T Get<T>(this HttpApplicationState applicationState, string key) {
            // The Get methods throw ArgumentNullException for a null state but ArgumentException
            // for a null key.
            if (applicationState == null) {
                throw new ArgumentNullException("applicationState");
            }
            if (key == null) {
                throw new ArgumentException("key");
            }

            // A missing key casts null, which throws NullReferenceException when T is a value
            // type; a stored object of another type throws InvalidCastException.
            return (T) applicationState.Get(key);
        }

        /// <summary>
        /// Получить объект <see cref="WebPageCustomization"/>
        /// из <see cref="HttpApplicationStateBase"/>.
        /// </summary>
        /// <typeparam name="T"><see cref="WebPageCustomization"/>.</typeparam>
        /// <param name="applicationState"><see cref="HttpApplicationStateBase"/>.</param>
        /// <param name="key">Ключ объекта в состоянии приложения.</param>
        /// <returns>Объект из <see cref="HttpApplicationStateBase"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// Объект <paramref name="applicationState"/> равен <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Параметр <paramref name="key"/> равен <see langword="null"/>.
        /// </exception>
        public static T Get<T>(this HttpApplicationStateBase applicationState, string key) {
            if (applicationState == null) {
                throw new ArgumentNullException("applicationState");
            }
            if (key == null) {
                throw new ArgumentException("key");
            }

            // Same rule as the HttpApplicationState overload: a missing key with a value type for
            // T throws.
            return (T) applicationState.Get(key);
        }

        /// <summary>
        /// Добавить объект в <see cref="HttpApplicationState"/>.
        /// </summary>
        /// <param name="applicationState"><see cref="HttpApplicationState"/>.</param>
        /// <param name="key">Ключ объекта в состоянии приложения.</param>
        /// <param name="value">Добавляемый в состояние приложения объект.</param>
        public static void Set(this HttpApplicationState applicationState, string key, object value) {
            // Set has no check for a null applicationState, unlike the Get methods.
            if (key == null) {
                throw new ArgumentNullException("key");
            }

            // Setting null removes the key, so a later Get returns null instead of finding a
            // stored null value.
            if (value == null) {
                applicationState.Remove(key);
            }
            else {
                applicationState.Set(key, value);
            }
        }
    }
}

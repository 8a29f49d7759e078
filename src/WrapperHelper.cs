using torneTec.SystemDesk.Core;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// Collection of static convenience functions to reduce duplicated code. 
    /// </summary>
    public static class WrapperHelper
    {
        /// <summary>
        /// Helper method for the invocation of the rename request in MVVM-Component.
        /// </summary>
        /// <param name="message">The <see cref="RawMessage"/> with extracted error message.</param>
        public static void SubmitDisplayCheckSetNameErrorMessage(RawMessage message)
        {
            if (null != message)
            {
                message.Submit().Display();
            }
        }

        /// <summary>
        /// Helper method for the invocation of the add request in MVVM-Component.
        /// </summary>
        /// <param name="message">The <see cref="RawMessage"/> with extracted error message.</param>
        public static void SubmitDisplayAddErrorMessage(RawMessage message)
        {
            if (null != message)
            {
                message.Submit().Display();
            }
        }
    }
}

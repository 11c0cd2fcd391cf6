/*
 * Carries a child form along with a writable Cancel flag, which starts false. Handlers of a
 * closing notification set the flag to ask the container to stop the close.
 */
namespace CustomForms
{
    public class MDIChildFormCancelEventArgs: MDIChildFormEventArgs
    {
        #region Local Variables
            private bool _cancel;
        #endregion

        #region Construction and Destruction
            public MDIChildFormCancelEventArgs(MDIChildForm form)
                : base(form)
            {
                _cancel = false;
            }
        #endregion

        #region Behavior
            /// <summary>
            /// The container copies this back to the form's own closing event once its subscribers
            /// have run.
            /// </summary>
            public bool Cancel
            {
                get
                {
                    return _cancel;
                }
                set
                {
                    _cancel = value;
                }
            }
        #endregion
    }
}

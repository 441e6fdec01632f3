using UnityEngine;


/// <summary>
/// An input method wrapping another one: it consumes the base method's events and sends out its
/// own.
/// </summary>
public abstract class AbstractFilter : AbstractInputMethod {

    //vars
    protected AbstractInputMethod _baseInputMethod;
    /// <summary>
    /// Subclasses have to set this in Init, because _SetInputMethod relies on it to avoid running
    /// Init more than once.
    /// </summary>
    protected bool _initialized;

    /* PROPERTIES */
    public AbstractInputMethod baseInputMethod { 
        get { 
            return _baseInputMethod; } set { 
            _SetInputMethod(value); } }


    /* START */
    private void Start() {
        //init
        Init();
    }


    /* INIT */
    public abstract void Init();

    /* DESTROY */
    private void OnDestroy() {
        Cleanup();
    }

    /* CLEANUP */
    public virtual void Cleanup() {
        //check input
        if(_baseInputMethod != null) {
            //remove event listener
            _baseInputMethod.input -= _HandleInput;

            //de reference
            _baseInputMethod = null;
        }
    }


    /* PROTECTED */
    protected abstract void _HandleInput(AbstractInputMethod inputMethod, string inputId, string controllerId, float value);


    /* PRIVATE */
    private void _SetInputMethod(AbstractInputMethod inputMethod) {
        //check init
        if(!_initialized) {
            Init();
        }

        //remove event listener existing if exists
        if(_baseInputMethod != null) {
            // Unsubscribes from the previous base so that a swap does not deliver its events
            // twice.
            _baseInputMethod.input -= _HandleInput;
        }

        //store
        _baseInputMethod = inputMethod;

        //add input listener
        _baseInputMethod.input += _HandleInput;

        //parent to this object
        _baseInputMethod.transform.parent = transform;
    }

    /* GET ID */
    protected override string _GetId() {
        //check id
        if(string.IsNullOrEmpty(_id)) {
            //determine if input method is set or not
            string inputMethodString = string.Empty;

            if(_baseInputMethod != null) {
                // The id contains the base method's id only if one was set before the first read;
                // it is cached after that.
                inputMethodString = " : " + _baseInputMethod.id;
            }

            //build string
            _id = GetType().Name + inputMethodString;
        }

        return _id;
    }
}

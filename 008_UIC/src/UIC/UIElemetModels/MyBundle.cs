/*
 * Key-value store for model state with no storage of its own: Put methods discard their input and
 * Get methods return the given default, so only overriding classes keep values.
 */
namespace UIC.UIElemetModels
{
    public class MyBundle
    {
        public virtual void PutString(string name, string value)
        {

        }
        public virtual string GetString(string name, string defValue)
        {
            return defValue;
        }
        public virtual void PutBoolean(string name, bool value)
        {

        }
        public virtual bool GetBoolean(string name, bool defValue)
        {
            return defValue;
        }
        public virtual void PutInt(string name, int value)
        {

        }
        public virtual int GetInt(string name, int defValue)
        {
            return defValue;
        }
    }
}

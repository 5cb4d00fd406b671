// A working replacement for the game server's client API, own code.
// User and room variables: a name and a value typed like the SFSObject value it came from
// (bool, int, long, double, utf, obj, arr). Type is that type's name; a GetXValue of another
// type than stored throws InvalidCastException, as does a cast of Value to the wrong type.
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Variables
{
    public class Variable
    {
        public Variable(string name, object value)
        {
            Name = name;
            Value = value;
            Type = DataCodec.TypeName(value);
        }

        public string Name { get; }
        public string Type { get; }
        public object Value { get; }

        public bool GetBoolValue() => (bool)Value;
        public int GetIntValue() => (int)Value;
        public double GetDoubleValue() => (double)Value;
        public string GetStringValue() => (string)Value;
    }

    public class UserVariable : Variable
    {
        public UserVariable(string name, object value) : base(name, value)
        {
        }
    }

    public class RoomVariable : Variable
    {
        public RoomVariable(string name, object value) : base(name, value)
        {
        }
    }
}

/*
 * A PAN result record: a validity flag, a message and string fields for number, name, father,
 * category and two dates. Both dates stay plain strings, so no format or range is checked when
 * they are set.
 */
namespace EsalesServiceAPI.Model
{
    public class PANOCRRes
    {
        public bool valid
        {
            get;
            set;
        }
        public string message
        {
            get;
            set;
        }
        public string pan
        {
            get;
            set;
        }
        public string birthDate
        {
            get;
            set;
        }
        public string incorporationDate
        {
            get;
            set;
        }
        public string name
        {
            get;
            set;
        }
        public string father
        {
            get;
            set;
        }
        public string category
        {
            get;
            set;
        }
    }
}

namespace CourseTray.Utils
{
    /// <summary>
    /// A student's clicker answer waiting for upload; Timelength is in milliseconds.
    /// </summary>
    public class EBagAnswer
    {
        public string Userid { get; set; }

        public string Deviceid { get; set; }

        public string Answer { get; set; }

        public string Timelength { get; set; }

        public override string ToString()
        {
            return "userid:" + Userid + " deviceid:" + Deviceid + " answer:" + Answer + " timelength:" + Timelength;
        }
    }
}

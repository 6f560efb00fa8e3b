namespace CrimeFreeLandaria
{
    /// <summary>
    /// One row a complaint, and one more with the same RefrenceNo for each of its ratings.
    /// </summary>
    public class ComplaintData
    {
        public string RefrenceNo { get; set; }
        public string ComplaintDate { get; set; }
        public string Complaint_Desc { get; set; }
        public string District_Code { get; set; }
        public string Rating { get; set; }
        public string RatingComment { get; set; }
        public string RatingDate { get; set; }

        // Filled by the pages' queries (Query<T> fills mapped columns only), empty in stored rows.
        public string Cell { get; set; }
        public string FreeCell1 { get; set; }
        public string Cell1 { get; set; }
        public string Cell2 { get; set; }
        public string Cell3 { get; set; }
        public string Cell4 { get; set; }
        public string Cell5 { get; set; }
    }
}

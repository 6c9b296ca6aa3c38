namespace ObvaRix.Mars.Net.Http
{
    /// <summary>
    /// A GET that the server answers without an account.
    /// </summary>
    public abstract class GetHttpRequest : BaseHttpRequest
    {
        protected override string Method => "GET";
    }
}

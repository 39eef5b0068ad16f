namespace daldaTia.Work.Integration.Objects
{
}

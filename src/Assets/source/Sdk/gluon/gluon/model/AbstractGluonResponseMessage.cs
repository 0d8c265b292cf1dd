/*
 * Adds a response status with error type, description and action to the message base, and renders
 * them as text.
 */
namespace zenmetor.Gluon
{
	public abstract class AbstractGluonResponseMessage : AbstractGluonMessage
	{
		public GluonResponseStatus status { get; set; }
		
		public ErrorType errorType { get; set; }
		
		public string description { get; set; }
		
		public ErrorAction action { get; set; }
		
		public string StatusToString() {
			string statusString = "Status: ";
			// Only the SUCCESS status prints the short form. Any other status value takes the
			// failure branch and lists the three error fields, each on its own indented line.
			if(status == GluonResponseStatus.SUCCESS){
				statusString += "Success";
			} else {
				statusString += @"Failure
    errorType: " + errorType
+ @"
    description: " + description
+ @"
    action: " + action;
			}
      		return statusString;
		}
	}
}

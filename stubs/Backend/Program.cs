// Stand-in for the app's Azure Mobile Services backend, content web server and push hub.
var app = WebApplication.Create(args);
app.Run();

// The script of the research task pages: what RxWMTaskPage injects, and the answers handed back through Native.
function $(id) { return document.getElementById(id); }
function Show(id) { $(id).style.display = ''; }
function SetVraag(text) { $('vraag').textContent = text; }
function ShowProgress(done, count) { $('voortgang').textContent = 'Vraag ' + done + ' van ' + count; }
function SetTextInput(answer) { $('invoer').type = 'text'; Show('open'); }
function SetNumberInput(answer) { $('invoer').type = 'number'; Show('open'); }
function SetAnswered(choice, correct) { Native(correct ? 'OnAnsweredCorrect' : 'OnAnswered', choice); }
function AddChoice(label, correct) {
	var b = document.createElement('button');
	b.textContent = label;
	b.onclick = function () { SetAnswered(label, correct); };
	$('keuzes').appendChild(b);
}
function SetAntwoord(base64) {
	var text = decodeURIComponent(escape(atob(base64)));
	if (text.indexOf('<') >= 0) $('keuzes').innerHTML = text;
	else text.split(';').forEach(function (c) { AddChoice(c, false); });
}
var correct = null;
function SetAntwoordCorrect(answer) { correct = String(answer); }
function SetAntwoord1(answer) { AddChoice(String(answer), String(answer) === correct); }
var SetAntwoord2 = SetAntwoord1, SetAntwoord3 = SetAntwoord1, SetAntwoord4 = SetAntwoord1;
function SetImage(url) { $('plaatje').src = url; Show('plaatje'); }
function SetMinimum(min) { $('schaal').min = min; Show('schaal'); Native('SliderOnInit', $('schaal').value); }
function SetMaximum(max) { $('schaal').max = max; }
function StopPlayback() { $('afspelen').disabled = false; }

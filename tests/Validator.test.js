const test = require('node:test');
const assert = require('node:assert');
const { openPage } = require('./browser');

const hasClass = (page, selector, cssClass) =>
  page.$eval(selector, (element, cssClass) => element.classList.contains(cssClass), cssClass);

test('ValidatorExtender checks both fields on the server and holds the submit until they pass', async (t) => {
  const page = await openPage(t, '/DemoWebSite/Validator/Default.aspx');
  let posts = 0;
  page.on('request', (request) => { if (request.isNavigationRequest() && request.method() === 'POST') posts++; });

  await page.fill('#TestField', 'abc');
  await page.fill('#TestField2', '5');
  await page.click('#TestButton');
  assert.ok(await hasClass(page, '#TestField', 'updating'));
  await page.waitForFunction(() => __AtlasValidatorExtendersInProgress === 0);
  assert.strictEqual(await page.textContent('#TestValidator'), 'This has to be longer than 3 characters');
  assert.strictEqual(await page.textContent('#TestValidator2'), 'This has to be greater than 5');
  assert.ok(await hasClass(page, '#TestField', 'error'));
  assert.ok(await hasClass(page, '#TestField2', 'error'));
  assert.ok(!(await hasClass(page, '#TestField', 'updating')));
  assert.strictEqual(await page.innerText('#messageLabel'), 'TestField=\nTestField2=');
  assert.strictEqual(posts, 0);

  await page.fill('#TestField', 'abcd');
  await page.fill('#TestField2', '6');
  await Promise.all([page.waitForNavigation({ timeout: 10000 }), page.click('#TestButton')]);
  assert.strictEqual(await page.innerText('#messageLabel'), 'TestField=abcd\nTestField2=6');
  assert.strictEqual(posts, 1);
});

test('ValidatorExtender shows a failed own check with the server message and reuses its last answer', async (t) => {
  const page = await openPage(t, '/DemoWebSite/Validator/Default.aspx');
  const calls = [];
  page.on('request', (request) => {
    if (request.isNavigationRequest()) calls.push('post');
    else if (/ServerValidate_\d$/.test(request.url())) calls.push(request.url().slice(-1));
  });
  const submit = async () => {
    await page.click('#TestButton');
    await page.waitForFunction(() => __AtlasValidatorExtendersInProgress === 0);
    await page.waitForTimeout(300);
  };

  await page.fill('#TestField', 'abcd');
  await page.fill('#TestField2', '5.5');
  await submit();
  assert.strictEqual(await page.textContent('#TestValidator2'), 'This has to be a number');
  assert.ok(await page.isVisible('#TestValidator2'));
  assert.deepStrictEqual(calls.sort(), ['1', '2']);

  // Only TestField changed: TestField2's last answer still holds the submit.
  await page.fill('#TestField', 'abcde');
  await submit();
  assert.deepStrictEqual(calls.sort(), ['1', '1', '2']);
  assert.strictEqual(await page.textContent('#TestValidator2'), 'This has to be a number');
});
